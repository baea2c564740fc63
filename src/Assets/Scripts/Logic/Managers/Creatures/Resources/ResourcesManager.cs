/*
 * Tracks harvesting of registered resource objects. Each use with the matching ThingUse lowers a
 * per-object health count, and at zero the object is shown empty, its loot goes to the stack
 * container and a refresh time is set. Per-object state lives in ResourceInstance records keyed by
 * the marker's Uid, created on first Take. Step works on every tenth call, restoring objects whose
 * refresh time has passed by showing them full and resetting health; their markers must be
 * registered, since that lookup uses Single.
 */
using System.Linq;
using System.Collections.Generic;
using Acme.Alerts;
using Spreadsheets.Stepables;
using Containers.Controllers;
using Survival.Signals;
using Things.Models;
using Survival.Windows;
using WindowsLogic.Locator;
using Toolbox;
using UnityEngine;
using Things.Enums;

namespace Survival.Ux
{
    public class ResourcesManager : IStepable
    {
        private readonly ResourcesDataBase _db;
        private readonly StackContainer _container;

        private readonly List<ResourcesId> _resourcesIds = new List<ResourcesId>();
        private readonly List<ResourceInstance> _instances = new List<ResourceInstance>();
        private int _step;

        public ResourcesManager(ResourcesDataBase db, StackContainer container)
        {
            _db = db;
            _container = container;
        }

        /// <summary>
        /// A marker already in the list is ignored, so repeated injection adds no duplicates.
        /// </summary>
        public void Register(ResourcesId uid)
        {
            if (!_resourcesIds.Contains(uid))
            {
                _resourcesIds.Add(uid);
            }
        }

        public void Take(ResourcesId uid, ThingUse use)
        {
            var instance = _instances.SingleOrDefault(x => x.Instance == uid.Uid);
            var resource = _db.Find(uid.Resource);

            if (instance == null)
            {
                instance = new ResourceInstance()
                {
                    Instance = uid.Uid,
                    Resource = uid.Resource,
                    Health = Mathf.Max(resource.Health, 1)
                };

                _instances.Add(instance);
            }

            // A negative Time means the object can be harvested; a use of another kind does
            // nothing.
            if (instance.Time < 0 && resource.Types == use)
            {
                instance.Health--;
                if (instance.Health == 0)
                {
                    uid.Empty();
                    instance.Time = Time.time + resource.Refresh;
                    // Integer Random.Range excludes its upper bound, so Max + 1 makes Max
                    // reachable: Min 2 and Max 4 give 2 to 4 items.
                    _container.Put(new ThingType(resource.Item), Random.Range(resource.Min, resource.Max + 1));
                }
            }
        }

        public bool IsPaused => false;

        public void Step()
        {
            // Work runs only on steps 10, 20, 30 and so on.
            if ((++_step) % 10 == 0)
            {
                var time = Time.time;
                var i = 0;
                var count = _instances.Count;


                while (i < count)
                {
                    if (_instances[i].Time > -1 && _instances[i].Time < time)
                    {
                        // Time -1 marks the object available again, so Take accepts uses and this
                        // check skips it.
                        _instances[i].Time = -1;
                        var resource = _db.Find(_instances[i].Resource);
                        _resourcesIds.Single(x => x.Uid == _instances[i].Instance).Full();
                        _instances[i].Health = resource.Health;
                    }

                    i++;
                }
            }
        }
    }
}
