/*
 * Extends the shared weapon with a ranged attack. Hit starts the attack timer and an arm animation
 * whose callback either strikes in melee or shoots. It strikes for melee weapons or when the
 * backpack holds none of the weapon's ammo; otherwise it fires one projectile through the arms'
 * shooter and takes one ammo item from the backpack. Hits reported by the ranged-hit signal deal
 * random damage to enemies and remove the projectile.
 */
using UnityEngine;
using Zenject;
using DamageSystem;
using Acme.Utils;
using Survival.Drawers;
using Installers;
using Survival.Signals;
using Survival.Weapon.Models;
using Things.Enums;
using Things.Models;
using Other;
using Survival.Models;
using Containers.Controllers;

namespace Survival.Activities
{

    public class LongrangeWeapon : Weapon
    {
        private readonly LongrangeHit _longrangeHit;
        private readonly StackContainer _backpack;
        private LongrangeShooter _shooter;


        public LongrangeWeapon(ArmsData armsData, AudioPlayer audioPlayer, WeaponModels weaponModels, DamageManager damageManager, ArmsDrawer arms, GameTimer gameTimer, EndGameTimer endGameTimer, StackContainer belt, LongrangeHit longrangeHit, [Inject(Id = "Backpack")] StackContainer backpack) : base(armsData, audioPlayer, weaponModels, damageManager, arms, gameTimer, endGameTimer, belt)
        {
            _longrangeHit = longrangeHit;
            _backpack = backpack;
            _longrangeHit.Listen(OnHit);
        }

        public override ThingUse Type => ThingUse.LongrangeWeapon;

        protected override void Hit(Item item)
        {
            _isDisable = false;

            // A running attack timer or an unfinished swing blocks a new one.
            if (_attackTimer != 0 || _isUse) return;
            DoActual(item);
            _attackTimer = _gameTimer.StartWithoutSave(_timeForAttack);

            UpdateAudioData(item.Uid.Uid);
            _armsDrawer.UseWeapon(item.Uid.Uid, () =>
            {
                // The ammo check runs when the animation calls back, not when the swing starts.
                if (_weaponType == WeaponType.Melee || GetAmountAmmo() == 0)
                {
                    HitEnemy();
                }
                else
                {
                    ShootEnemy();
                }

            }, PlayRandomInAudio);

            
            _useItem = item.Uid.Uid;
            _isUse = true;
        }

        private int GetAmountAmmo()
        {
            // With no ammo name, the ammo count is zero.
            return !string.IsNullOrEmpty(_ammo) ? _backpack.Count(_ammo) : 0;
        }
        public int GetAmountAmmo(string weapon)
        {
            GetWeapon(weapon);
            return GetAmountAmmo();
        }
        private void ShootEnemy()
        {
            // Hit clears this flag; if it was set again before the animation called back, no shot
            // is fired.
            if (_isDisable == true) return;

            GetShooter();

            _shooter.Charge();
            _shooter.Shoot();

            _backpack.Remove(new ThingType(_ammo));

            UseItem();

            PlayRandomActionAudio();
            
            _isUse = false;
        }

        void GetShooter()
        {
            if (_shooter == null)
            {
                _shooter = _armsDrawer.GetShooter();
            }
        }

        private void OnHit(GameObject hitObject, GameObject ammo)
        {
            if (hitObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                var damage = Random.Range(_damageMin, _damageMax);
                _damageManager.DoDamage(hitObject, damage);                
            }
            // The projectile is removed whatever it hit.
            _shooter.DestroyAmmo(ammo);
        }
    }
}
