/*
 * Unity UI banner that requests a native ad in Start, fills its texts from the ad data, shows the
 * image once its texture arrives, deletes itself on failure and forwards presses as clicks.
 */
using Acme.FilesCache;
using Acme.Utils.Extensions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NativeAdvertiseData = Acme.NativeAdvertising.NativeAdvertiseData;
using NativeAdvertise = Acme.NativeAdvertising.NativeAdvertise;

namespace Acme.NativeAdvertising
{
    public class UINativeBanner : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private RawImage _image;
        [SerializeField] private Text _title;
        [SerializeField] private Text _description;
        private NativeAdvertise _advertise;


        private void Start()
        {
            // The three callbacks drive the rest of this class; Load runs as a coroutine owned by
            // this object.
            _advertise = NativeAdvertise.Get(SetData, SetTexture, OnFailed);
            StartCoroutine(_advertise.Load());
        }

        private void SetData(NativeAdvertiseData data)
        {
            _title.text = data.Title;
            _description.text = data.Description;
        }

        private void SetTexture(Texture2D texture)
        {
            _image.texture = texture;
            _image.enabled = true;
            // Visibility is reported only after the image is actually shown.
            ItVisible();
        }

        public void ItVisible()
        {
            // Relies on _advertise, which is set in Start.
            _advertise.ItVisible();
        }

        private void OnFailed()
        {
            DestroyImmediate(gameObject);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Counts as a click on pointer down, not on release.
            _advertise.Click();
        }
    }
}
