/*
 * Runs the manufacture station logic unchanged on a Christmas panel view and reports the uid
 * "Christmas"; its nested Transitions adds nothing to the base one.
 */
using Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Windows.Panels.ManufactureStation;

namespace Survival.Windows.Panels
{
    public class ChristmasManager : ManufactureManager
    {
        public new class Transitions : ManufactureManager.Transitions
        {
            public Transitions(WindowsController window) : base(window)
            {
            }
        }

        public ChristmasManager(UIChristmasPanel view, StationManager stationManager, SelectionManager selection, StackContainer container,
            UIDragItem dragItem, LocalizationManager localization, Transitions transitions)
            : base(view, stationManager, selection, container, dragItem, localization, transitions)
        {
        }

        /// <summary>
        /// Overrides the virtual Uid, so "Christmas" is reported even when this object is used
        /// through a ManufactureManager reference.
        /// </summary>
        public override string Uid => "Christmas";
    }
}
