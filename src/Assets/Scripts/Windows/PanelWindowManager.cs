/*
 * Base class for windows built from a fixed list of panels. The constructor attaches each panel to
 * the container view. Listen and Unlisten pass through to every panel, and Unlisten calls the base
 * implementation after the panels.
 */
namespace Survival.Windows
{
    using System.Collections.Generic;
    using Acme.Gui.Abstractions;
    using Acme.Gui.Interfaces;

    public abstract class PanelWindowManager<T> : AbstractWindowManager
        where T : IPanel
    {
        private readonly List<T> _panels;

        protected PanelWindowManager(IPanelContainer view, List<T> panels) : base(view)
        {
            _panels = panels;
            foreach (var panel in _panels)
            {
                view.Attach(panel);
            }
        }

        public override void Listen()
        {
            foreach (var panel in _panels)
            {
                panel.Listen();
            }
        }

        public override void Unlisten()
        {
            foreach (var panel in _panels)
            {
                panel.Unlisten();
            }
            base.Unlisten();
        }
    }
}
