/*
 * Prefab view for the composite map window. It places the health panel under the _top transform
 * and the map panel under _main.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapComplexView : AbstractWindowPrefab
    {
        #region Public methods

        public void Attach(IPanel health, IPanel map)
        {
            health.Attach(_top);
            map.Attach(_main);
        }

        /// <summary>
        /// Empty on purpose in this view: the hosted panels remove their own listeners.
        /// </summary>
        public override void Unlisten()
        {
        }

        #endregion


        #region Private methods to inspector

        [SerializeField] private Transform _main;
        [SerializeField] private Transform _top;
        
        #endregion
    }
}
