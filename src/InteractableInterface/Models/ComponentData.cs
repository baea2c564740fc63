/*
 * Pairs an interactable component with its RectTransform. Construction also writes the parent
 * window path into the component and subscribes the press callback, so each new instance adds a
 * listener.
 */
using InteractableInterface.Interfaces;
using System;
using UnityEngine;

namespace InteractableInterface.Models
{
    public class ComponentData
    {
        public readonly IInteractableComponent IComponent;
        public readonly RectTransform Transform;

        public ComponentData(IInteractableComponent iComponent, RectTransform thisTransform, string parentPath, Action<string, string> onPress)
        {
            IComponent = iComponent;
            Transform = thisTransform;
            iComponent.Path = parentPath;
            iComponent.Listen(onPress);
        }
    }
}
