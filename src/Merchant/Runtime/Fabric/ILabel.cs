/*
 * Text label bound to a GameObject through Install, with settable Text.
 */
using UnityEngine;

namespace Acme.Interfaces
{
    public interface ILabel
    {
        void Install(GameObject gameObject);

        string Text { get; set; }
    }
}
