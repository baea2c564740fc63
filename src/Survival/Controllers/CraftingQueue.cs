/*
 * Crafts queued recipes one at a time on each tick. The head recipe's Time counts down by frame
 * time, then its result goes into the container and the next recipe's timer starts. An observable
 * IsCrafting flag, registered with the observer manager, turns true on each add and false when the
 * queue empties.
 */
using System.Collections.Generic;
using Containers.Controllers;
using Observer;
using Observer.Models;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class CraftingQueue : ITickable
    {
        private readonly StackContainer _container;
        private readonly Queue<Recipe> _queue = new Queue<Recipe>();
        private Observable<bool> _isCrafting = new Observable<bool>("IsCrafting");
        private float _left;

        public CraftingQueue(StackContainer container, ObserverManager observers)
        {
            _container = container;
            observers.RegisterObservable(ref _isCrafting);
        }

        public int Count => _queue.Count;

        public void Add(Recipe recipe)
        {
            // Only an empty queue starts the timer. A recipe added behind others gets its time
            // when it reaches the head.
            if (_queue.Count == 0)
            {
                _left = recipe.Time;
            }

            _queue.Enqueue(recipe);
            _isCrafting.SetValue(true);
        }

        public void Tick()
        {
            // The countdown runs inside the condition, and only for a non-empty queue. Overshoot
            // is dropped: a 2-second recipe at 0.3-second frames finishes on the seventh tick, and
            // the next recipe starts its full time.
            if (_queue.Count == 0 || (_left -= Time.deltaTime) > 0f)
            {
                return;
            }

            var recipe = _queue.Dequeue();
            _container.Put(recipe.Result.Thing, recipe.Result.Amount);
            if (_queue.Count > 0)
            {
                _left = _queue.Peek().Time;
            }
            else
            {
                _isCrafting.SetValue(false);
            }
        }
    }
}
