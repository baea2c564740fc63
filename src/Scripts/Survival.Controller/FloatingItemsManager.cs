/*
 * Makes everything the pickable spawner spawns drift. Initialize subscribes to the spawner and
 * Dispose unsubscribes. Each spawned object is tracked as a floating item, and every Step moves
 * the tracked items and hides the ones that have gone too far.
 */
using System;
using System.Collections.Generic;
using Spreadsheets.Stepables;
using Survival.Components;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class FloatingItemsManager : IInitializable, IStepable, IDisposable
    {
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Movement per second in local space. The default drifts items one unit a second
            /// toward negative z.
            /// </summary>
            public Vector3 Speed = new Vector3(0f, 0f, -1f);
            public float Distance = 60f;
        }

        private readonly Settings _settings;
        private readonly PickableSpawner _spawner;
        private readonly List<FloatingItemComponent> _items = new List<FloatingItemComponent>();

        public FloatingItemsManager(Settings settings, PickableSpawner spawner)
        {
            _settings = settings;
            _spawner = spawner;
        }

        public bool IsPaused => _spawner.IsPaused;

        public void Initialize()
        {
            _spawner.Listen(OnSpawn);
        }

        private void OnSpawn(GameObject go)
        {
            var item = go.GetComponent<FloatingItemComponent>();
            if (item == null)
            {
                item = go.AddComponent<FloatingItemComponent>();
            }
            item.Init();
            item.IsFloating = true;
            _items.Add(item);
        }

        public void Step()
        {
            // Destroyed objects (Unity's null check) and items that are no longer active or no
            // longer floating are dropped before the rest move.
            _items.RemoveAll(x => x == null || !x.IsActive || !x.IsFloating);
            foreach (var item in _items.ToArray())
            {
                item.transform.localPosition += _settings.Speed * Time.deltaTime;
                // With the default Distance of 60, an item is deactivated once its Position is
                // more than 60 units long.
                if (item.Position.magnitude > _settings.Distance)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        public void Dispose()
        {
            _spawner.Unlisten();
        }
    }
}
