/*
 * Attack activity for the held item. Act starts a swing, and the arms drawer plays it and then
 * calls back HitEnemy, which raycasts from the screen centre and damages an enemy. A game timer
 * blocks new swings until _timeForAttack has passed. Weapon stats come from the item's weapon
 * model, or fall back to bare-hand values when there is none. A hit that lands wears the used item
 * in the belt by one.
 */
using Containers.Controllers;
using DamageSystem;
using Installers;
using Acme.Utils;
using Other;
using Survival.Drawers;
using Survival.Interfaces;
using Survival.Models;
using Survival.Weapon.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class Weapon : AudioActivity, IActivity
    {
        protected readonly WeaponModels _weaponModels;
        protected readonly DamageManager _damageManager;
        protected readonly ArmsDrawer _armsDrawer;
        protected readonly GameTimer _gameTimer;
        protected readonly StackContainer _belt;

        protected string _useItem;
        /// <summary>
        /// True from the start of a swing until HitEnemy runs, the cooldown timer ends or Disable
        /// is called.
        /// </summary>
        protected bool _isUse;
        protected bool _isDisable;
        /// <summary>
        /// Id of the running cooldown timer, or 0 when none is running. OnEndTimer clears it only
        /// for the matching id.
        /// </summary>
        protected int _attackTimer;
        protected float _range = 1f;
        protected float _timeForAttack = 0.5f;
        protected float _damageMin = 1f;
        protected float _damageMax = 1f;
        protected WeaponType _weaponType;
        protected string _ammo;

        public Weapon(ArmsData armsData, AudioPlayer audioPlayer, WeaponModels weaponModels, DamageManager damageManager, ArmsDrawer arms, GameTimer gameTimer, EndGameTimer endGameTimer, [Inject(Id = "Belt")] StackContainer belt) : base(armsData, audioPlayer)
        {
            _weaponModels = weaponModels;
            _damageManager = damageManager;
            _armsDrawer = arms;
            _gameTimer = gameTimer;
            _belt = belt;
            endGameTimer.Listen(OnEndTimer);
        }

        public virtual ThingUse Type => ThingUse.Weapon;

        public virtual void Act(Item item = null)
        {
            Hit(item);
        }

        public bool IsUse() => _isUse;

        public virtual void Disable()
        {
            _isDisable = true;
            _isUse = false;
        }

        protected virtual void Hit(Item item)
        {
            _isDisable = false;
            // A new swing needs both the cooldown to be over and the previous swing to be
            // resolved. _isDisable is cleared even when the swing is refused.
            if (_attackTimer != 0 || _isUse) return;
            DoActual(item);
            // The cooldown uses the stats that DoActual has just loaded, for example 0.5 s for
            // bare hands.
            _attackTimer = _gameTimer.StartWithoutSave(_timeForAttack);
            _useItem = item?.Uid.Uid;
            UpdateAudioData(_useItem);
            _isUse = true;
            _armsDrawer.UseWeapon(_useItem, HitEnemy, PlayRandomAttack);
        }

        protected void DoActual(Item item)
        {
            // GetWeapon loads the model's stats as a side effect. Only when there is no item or no
            // model are the bare-hand defaults set: melee, range 1, damage 1 and 0.5 s.
            if (item == null || !GetWeapon(item.Uid.Uid))
            {
                _weaponType = WeaponType.Melee;
                _ammo = null;
                _range = 1f;
                _damageMin = _damageMax = 1f;
                _timeForAttack = 0.5f;
            }
        }

        protected bool GetWeapon(string uid)
        {
            var model = _weaponModels.Get(uid);
            if (model == null) return false;
            _weaponType = model.Type == WeaponModel.EType.LongRange ? WeaponType.LongRange : WeaponType.Melee;
            _ammo = model.Ammo;
            _range = model.Range;
            _damageMin = model.MinDamage;
            _damageMax = model.MaxDamage;
            _timeForAttack = model.TimeForAttack;
            return true;
        }

        protected void HitEnemy()
        {
            _isUse = false;
            // A Disable call between Hit and this callback cancels the damage.
            if (_isDisable || Camera.main == null) return;
            var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            // The ray is twice the range long (2 units for bare hands), hits only the Enemy layer
            // and includes triggers. Wear and sound follow only when DoDamage reports success.
            if (Physics.Raycast(ray, out RaycastHit hit, _range * 2f, LayerMask.GetMask("Enemy"), QueryTriggerInteraction.Collide)
                && _damageManager.DoDamage(hit.collider.gameObject, Random.Range(_damageMin, _damageMax)))
            {
                UseItem();
                PlayRandomActionAudio();
            }
        }

        // Wears the used item in the belt by one.
        protected void UseItem()
        {
            if (string.IsNullOrEmpty(_useItem)) return;
            var cell = _belt.Storage.Find(new ThingType(_useItem));
            // Bare hands set no uid, so nothing wears. A cell whose item has no durability left is
            // not worn further.
            if (cell == null || cell.Thing == null || cell.Thing.Durability <= 0) return;
            cell.UseItem(1);
            _belt.Storage.Fire();
        }

        private void OnEndTimer(int id)
        {
            if (id == _attackTimer)
            {
                _attackTimer = 0;
                _isUse = false;
            }
        }
    }
}
