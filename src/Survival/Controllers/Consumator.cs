/*
 * Uses up the item in an inventory cell. Food, water and consumable kinds fire the consume signal
 * and play a sound. Then, if the item's consume settings ask for removal, a use counter is raised,
 * one unit leaves the cell and an optional replacement thing is put into the container.
 */
using Acme.Gui.Controllers;
using Containers.Controllers;
using Containers.Models;
using Save;
using Other;
using Things.Enums;
using Things.Models;
using Survival.Windows;

namespace Survival.Windows
{
    public class Consumator
    {
        private readonly AudioPlayer            _audioPlayer;
        private readonly StackContainer         _container;
        private readonly Signals.Consume        _consume;
        private readonly Statistics.Signals.StatisticsInc _statisticsInc;

        public Consumator(StackContainer           container,
                          Signals.Consume consume,
                          Statistics.Signals.StatisticsInc statisticsInc,
                          AudioPlayer                audioPlayer)
        {
            _container     = container;
            _consume       = consume;
            _statisticsInc = statisticsInc;
            _audioPlayer   = audioPlayer;
        }

        /// <summary>
        /// True only for a non-null item whose kind is Food, Consumable or Water; every other kind
        /// is refused.
        /// </summary>
        public bool Consumable(Item item)
        {
            return item != null &&
                   (item.Kind == ThingClass.Food || item.Kind == ThingClass.Consumable || item.Kind == ThingClass.Water);
        }

        /// <summary>
        /// A null cell or a cell holding no thing ends the call with no effect.
        /// </summary>
        public void Consume(Cell cell)
        {
            if(cell == null)
                return;

            var item = cell.Thing;

            if(item == null)
                return;

            if(Apply(item))
            {
                // The effects have already fired at this point; an item not marked for removal
                // stays in the cell unchanged.
                if(!item.OnConsume.Remove)
                    return;

                _statisticsInc.Fire($"item.use.{item.Uid.Uid}");

                cell.Remove(1);

                // A named replacement is added to the container with a count of one, after the
                // consumed unit has been removed from the cell.
                if(!string.IsNullOrEmpty(item.OnConsume.Replacement))
                    _container.Put(new ThingType(item.OnConsume.Replacement), 1);
            }
        }

        private bool Apply(Item item)
        {
            if(!Consumable(item))
                return false;

            _consume.Fire(item);
            _audioPlayer.PlayConsume();
            return true;
        }
    }
}
