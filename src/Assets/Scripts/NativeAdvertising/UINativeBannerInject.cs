/*
 * Each time this object is enabled and native ads report availability, spawns a copy of the
 * injected banner prefab as a child. The copy is destroyed when this object is disabled. Zeroing
 * the copy's rect offsets stretches it to fill its parent.
 */
using Zenject;

namespace Acme.NativeAdvertising
{
    using UnityEngine;
    using Analytics;

    public class UINativeBannerInject : MonoBehaviour
    {
        [Inject]
        private UINativeBanner _banner;
        [Inject]
        private AnalyticsManager _analytics;
        private UINativeBanner _bannerInstanced;
        private void OnEnable()
        {
            if (NativeAdvertise.IsAvailable)
            {
                _bannerInstanced = Instantiate(_banner, transform, false);
                _bannerInstanced.transform.localPosition = Vector3.zero;
                // The cast throws if the prefab root is not a RectTransform. Zero offsetMin and
                // offsetMax make the copy match the rect its anchors define in the parent.
                RectTransform instansedTransform = (RectTransform)_bannerInstanced.transform;
                instansedTransform.offsetMax = Vector2.zero;
                instansedTransform.offsetMin = Vector2.zero;
            }
        }

        private void OnDisable()
        {
            // Unity's bool check is false for an instance already destroyed, so such a copy is
            // skipped.
            if (_bannerInstanced)
                Destroy(_bannerInstanced.gameObject);
        }
    }
}
