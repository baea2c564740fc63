/*
 * Tracks one health bar per damageable object, keyed by the transform its IDamageView exposes, or
 * by the object's own transform when that is null. Create spawns a hidden bar at full value, and
 * Remove destroys it. LateStep repositions every bar whose AvailableToShow flag is set, hiding
 * those behind the player or far from the camera.
 */
using System.Collections.Generic;
using Spreadsheets.Stepables;
using Survival;
using Survival.Views;
using UnityEngine;
using Acme.Gui.Interfaces;
using DamageSystem.Interfaces;
using DamageSystem.HealthBar;

namespace DamageSystem.HelthBar
{
    public class HealthBarManager : IHud, ILateStepable, IPanel
    {
        private readonly UIHealthBarView _view;
        private readonly Camera _camera;
        private readonly Movement _player;

        private Dictionary<Transform, UIHealthBarPanel> _healthBars;
        private float _delta;

        public HealthBarManager(UIHealthBarView view, Movement player, Camera camera)
        {
            _view = view;
            _player = player;
            _camera = camera;

            _healthBars = new Dictionary<Transform, UIHealthBarPanel>();
        }

        public string Uid => "HealthBars";
        
        /// <summary>
        /// Reports paused whenever the view object is inactive.
        /// </summary>
        public bool IsPaused => !_view.IsActive;

        public void LateStep()
        {
            UpdatePositons();
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        /// <summary>
        /// Dictionary.Add throws if the same transform already has a bar, so each object gets one
        /// Create before its Remove. AvailableToShow starts false, so the bar stays hidden until
        /// some caller sets it.
        /// </summary>
        public UIHealthBarPanel Create(GameObject gameObject)
        {
            var healthBar = _view.Create();
            var damageView = gameObject.GetComponent<IDamageView>().ViewDamage;
            if (damageView == null)
            {
                Debug.LogError("[HealthBarManager] can't find ViewDamage in IDamageView component of " + gameObject.name + "\nattach the health bar directly");
                damageView = gameObject.transform;
            }
            _healthBars.Add(damageView, healthBar);
            _delta = 0.2f;
            healthBar.SetNormalizedValue(1);
            
            healthBar.AvailableToShow = false;
            
            return healthBar;
        }

        /// <summary>
        /// Resolves the key the same way as Create, so the bar made for this object is found;
        /// objects without IDamageView or without a bar are ignored.
        /// </summary>
        public void Remove(GameObject gameObject)
        {
            if (gameObject == null || (gameObject.GetComponent<IDamageView>() == null))
                return;
            
            var damageView = gameObject.GetComponent<IDamageView>().ViewDamage;
            if (damageView == null)
            {
                damageView = gameObject.transform;
            }

            if (_healthBars.ContainsKey(damageView))
            {
                _healthBars[damageView].Destroy();
                _healthBars.Remove(damageView);
            }
        }

        /// <summary>
        /// A bar shows when the direction from player to target has a positive dot product with the
        /// player's forward, meaning within 90 degrees ahead, and the camera is at most 20 units
        /// away. It is placed at the screen point 0.2 units above the target.
        /// </summary>
        private void UpdatePositons()
        {
            foreach (var healthBar in _healthBars)
            {
                if (!healthBar.Value.AvailableToShow)
                    continue;

                var direction = healthBar.Key.position - _player.transform.position;
                var angle = Vector3.Dot(_player.transform.forward, direction.normalized);
                var distance = Vector3.Distance(_camera.transform.position, healthBar.Key.position);
                if (angle > 0 && distance <= 20)
                {
                    healthBar.Value.Show(true);

                    var position = _camera.WorldToScreenPoint(healthBar.Key.position + Vector3.up * _delta);
                    healthBar.Value.SetPosition(position);
                }
                else
                {
                    healthBar.Value.Show(false);
                }
            }
        }
    }
}
