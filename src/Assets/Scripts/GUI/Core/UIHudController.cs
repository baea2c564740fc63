/*
 * Sets the CanvasScaler to match height when the aspect value, truncated to an integer, exceeds 1,
 * and to match width otherwise.
 */
using Utils01;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Acme.Gui
{
    public class UIHudController : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = (int)AspectRatioUtils.Aspect() > 1 ? 1 : 0;
        }
    }
}
