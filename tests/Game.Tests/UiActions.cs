using System.Collections.Generic;
using System.Reflection;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets;
using UnityEngine.EventSystems;

namespace Game.Tests
{
    // What a player does to the game's views, and what the tests read of them: their private serialized fields.
    internal static class UiActions
    {
        public static object Field(object view, string name)
        {
            var type = view.GetType();
            // A base class's private fields aren't found on the derived type, so the walk climbs
            // base types; an unknown name ends in a NullReferenceException past object.
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
            {
                type = type.BaseType;
            }

            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
        }

        public static T Field<T>(object view, string name) => (T)Field(view, name);

        public static void Click(object view, string button) => ((UISimpleButton)Field(view, button)).OnPointerClick(null);

        public static List<UIDragItemCell> Display(object panel, string field) => Field<UIDragContainerDisplay>(panel, field).Cells;

        // As a player drags one cell onto another.
        public static void Drag(UIDragItemCell from, UIDragItemCell to)
        {
            // Down, begin and end in this order, as a real drag sends them; only the end's
            // pointerEnter names the target cell.
            from.OnPointerDown(new PointerEventData(null));
            from.OnBeginDrag(new PointerEventData(null));
            from.OnEndDrag(new PointerEventData(null) { pointerEnter = to.gameObject });
        }
    }
}
