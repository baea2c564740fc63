/*
 * A write-only Text property that sets the text of the required Text component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    [RequireComponent(typeof(Text))]
    public class AutosizeTextRect : MonoBehaviour
    {
        public string Text
        {
            set { GetComponent<Text>().text = value; }
        }
    }
}
