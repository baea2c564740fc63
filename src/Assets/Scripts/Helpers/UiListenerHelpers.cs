/*
 * Extension methods that add and remove runtime listeners for Button clicks and Slider value
 * changes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Acme.Helpers
{
    public static class UiListenerHelpers
    {
        public static void ListenClick(this Button button, Action callback)
        {
            button.onClick.AddListener(callback.Invoke);
        }
           
        public static void ListenClick<T>(this Button button, Action<T> callback, T value)
        {
            // The lambda captures value, so it can only be removed through UnlistenAll.
            button.onClick.AddListener(() => callback.Invoke(value));
        }

        /// <summary>
        /// Removal matches only when given the same Action instance used in ListenClick, because
        /// delegates built from callback.Invoke compare by target and method.
        /// </summary>
        public static void UnlistenClick(this Button button, Action callback)
        {
            button.onClick.RemoveListener(callback.Invoke);
        }

        public static void UnlistenAll(this Button button)
        {
            // Clears only listeners added at runtime, not those set in the Inspector.
            button.onClick.RemoveAllListeners();
        }

        public static void ListenChange(this Slider slider, Action<float> callback)
        {
            slider.onValueChanged.AddListener(callback.Invoke);
        }

        public static void UnlistenAll(this Slider slider)
        {
            slider.onValueChanged.RemoveAllListeners();
        }
    }
}
