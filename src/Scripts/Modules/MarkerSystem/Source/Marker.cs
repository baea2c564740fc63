/*
 * Data record for one HUD marker: icon, world position, draw distance, colors, click callbacks and
 * display flags, which the marker view reads on each update. The five constructors differ in which
 * values they take and in the defaults they fill in, notably Scale (1, 1.5 or caller-given) and
 * DrawDistance (0.1 when not given). Less and both click callbacks are readonly, so they are fixed
 * at construction. Fields such as Hide, WithArrow, ArrowSize, MarkerType and NewRomb are set by
 * the caller afterwards.
 */
using System;
using Other.UISupport;
using Survival.Models;
using UnityEngine;

namespace Markers.Models
{
    public class Marker
    {
        #region Variables

        public string Uid;
        public string SupportUid;
        public string Icon;
        public Vector3 Position;
        public float DrawDistance;
        /// <summary>
        /// When true the marker is shown only within DrawDistance of the player; when false it is
        /// shown only beyond it (see the view's LateUpdate).
        /// </summary>
        public readonly bool Less;
        public bool IsAlwaysVisible;
        /// <summary>
        /// Each constructor sets at most one of OnClick and OnClickWithUID. The view subscribes the
        /// button to whichever is non-null and passes Uid to the second.
        /// </summary>
        public readonly Action OnClick;
        public readonly Action<string> OnClickWithUID;
        public Color IconColor;
        public Color CircleColor;
        public bool IsPulse;
        public float Scale;
        public bool IsAlwaysSelect;
        public bool WithArrow;
        /// <summary>
        /// Zero makes the view use a size of 1 when it creates the arrow.
        /// </summary>
        public float ArrowSize;
        /// <summary>
        /// Checked on each processed update; a hidden marker keeps its panel but is deactivated,
        /// and its arrow is left as it was.
        /// </summary>
        public bool Hide = false;
        /// <summary>
        /// Bubble requires the object to be a StationMarker, since the view casts to it on creation
        /// and reads its station data.
        /// </summary>
        public Type MarkerType = Type.Default;
        public string NewRomb = string.Empty;

        #endregion

        public Marker(string uid, string icon, Vector3 position, float drawDistance, bool less = false,
            bool isAlwaysVisible = false, bool isPulse = false, Action onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            // OnClickWithUID stays null here, so this marker can only use a parameterless click.
            OnClick = onClick;
            IsAlwaysVisible = isAlwaysVisible;
            CircleColor = new Color(1, 0.5647059f, 0); //255, 144, 0
            IconColor = Color.white;
            IsPulse = isPulse;
            Scale = 1;
        }
        
        public Marker(string uid, string icon, Vector3 position, float drawDistance, Color iconColor, Color circleColor,
            bool isPulse = false, bool less = false, bool isAlwaysVisible = false, Action onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            OnClick = onClick;
            OnClickWithUID = null;
            IsAlwaysVisible = isAlwaysVisible;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            // This overload defaults to a scale of 1.5, where the other overloads default to 1 or
            // take a value.
            Scale = 1.5f;
        }

        public Marker(string uid, string icon, Vector3 position, float drawDistance, Color iconColor, Color circleColor,
            bool isPulse = false, float scale = 1, Action onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = false;
            IsAlwaysVisible = false;
            OnClick = onClick;
            OnClickWithUID = null;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            Scale = scale;
        }

        public Marker(string uid, string icon, Vector3 position, Color iconColor, Color circleColor, Action onClick = null, float scale = 1)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            // No draw distance is taken here. With 0.1, a non-Less marker is hidden only when the
            // player is within 0.1 units of it.
            DrawDistance = 0.1f;
            Less = false;
            IsAlwaysVisible = false;
            OnClick = onClick;
            OnClickWithUID = null;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = false;
            Scale = scale;
        }
        
        public Marker(string uid, string icon, Vector3 position, float drawDistance, Color iconColor, Color circleColor,
            bool isPulse = false, bool less = false, Action<string> onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            OnClick = null;
            // The callback that takes a uid goes into OnClickWithUID, and OnClick stays null.
            OnClickWithUID = onClick;
            IsAlwaysVisible = false;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            Scale = 1;
        }

        /// <summary>
        /// Island markers are shown only while the player position observer reports Global; Bubble
        /// markers carry a production timer.
        /// </summary>
        public enum Type
        {
            Default,
            Bubble,
            Island
        }
    }
}
