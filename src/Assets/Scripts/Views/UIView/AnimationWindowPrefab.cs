/*
 * An abstract window prefab type that adds nothing to its base.
 */
using Acme.Gui.Abstractions;

namespace Survival.Views.UIView
{
    public abstract class AnimationWindowPrefab : AbstractWindowPrefab
    {
    }
}
