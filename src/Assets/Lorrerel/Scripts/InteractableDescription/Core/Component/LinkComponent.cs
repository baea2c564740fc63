/*
 * Handles clicks on TextMeshPro text in a description view: when the pointer hits a link, it
 * reparents the injected shared link popup into this view, places it at the press position and
 * shows it for the link's ID.
 */
using InteractableDescription.Views;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Component
{
    public class LinkComponent : MonoBehaviour, IPointerClickHandler
    {
        [Inject] 
        private LinkObjectDescription _linkObject;

        [SerializeField] 
        private BaseDescription _description;
        
        [SerializeField] 
        private TMP_Text _tmpText;

        public void OnPointerClick(PointerEventData eventData)
        {
            // A null camera means screen-space overlay. The result is -1 when no link is under the
            // mouse, and the click is then ignored.
            var linkIndex = TMP_TextUtilities.FindIntersectingLink(_tmpText, Input.mousePosition, null);
            if (linkIndex == -1) return;
            
            var link = _tmpText.textInfo.linkInfo[linkIndex];

            _linkObject.transform.SetParent(_description.transform, false);
            _linkObject.transform.position = eventData.pressPosition;

            _linkObject.Show(link.GetLinkID(), _description);
            _description.AddLifeTime();
        }
    }
}
