/*
 * Turns pickups that touch this object's trigger into collect signals. A collider tagged Item that
 * has a PickableComponent is passed to OnCollect, which looks up the pickup's entries by uid. For
 * each entry that is neither special nor the Nothing placeholder, it fires CollectItems with this
 * collector's Uid, the item record and the count. The pickup is then destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Components;
using Things.Models;
using UnityEngine;
using Zenject;
using IPick = Survival.Components.PickableComponent;

namespace Survival.Controllers
{
    public class CollectorController : MonoBehaviour
    {
        [Inject]
        private PickablesManager _pickables;
        
        [Inject]
        private Items _db;
        
        [Inject]
        private Signals.CollectItems _collect;

        [HideInInspector]
        public string Uid; 

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Item"))
            {
                var pickable = other.transform.GetComponent<IPick>();

                if (pickable != null)
                {
                    if (OnCollect(pickable))
                    {
                        pickable.Destroy();
                    }
                }
            }
        }

        public bool OnCollect(IPick component)
        {
            // Special pickups are refused, so they are neither collected nor destroyed.
            if (component.Special) 
                return false;
            
            var list = _pickables.Get(component.Uid).GetEntries();

            // The entries are reused as-is when they already form a list, and copied into one
            // otherwise.
            var list2 = list as IList<IItemEntry>;

            if (!(list is IList<IItemEntry>))
                list2 = list.ToList();

            foreach (var item in list2)
            {
                if (item.Special)
                    continue;
                
                if (item.Uid == "Nothing")
                    continue;
                
                var src = _db.Get(item.Uid);
                _collect.Fire(Uid, src, item.Count);
            }

            return true;
        }
    }
}
