/*
 * Button that shows its price as free, a video or a dublon amount, all chosen from one integer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    public class ButtonWithCost : UISimpleButton
    {
        public enum CostType
        {
            Free,
            Video,
            Dublon
        }

        [SerializeField] private Text _cost;
        [SerializeField] private GameObject _video;
        [SerializeField] private GameObject _dublon;

        private CostType _type;

        /// <summary>
        /// Hides object.GetType with new, so a call through an object or base-type reference still
        /// returns the runtime Type.
        /// </summary>
        public new CostType GetType()
        {
            return _type;
        }

        // A cost below zero is free, zero is paid by a video, above zero by dublons.
        public void SetType(int cost)
        {
            _type = cost < 0 ? CostType.Free : cost == 0 ? CostType.Video : CostType.Dublon;
            _video.SetActive(_type == CostType.Video);
            _dublon.SetActive(_type == CostType.Dublon);
            // Only dublon costs show a number: 15 shows "15", while 0 shows the video icon and no
            // text.
            _cost.text = cost > 0 ? cost.ToString() : string.Empty;
        }
    }
}
