/*
 * Bow variant of the long-range weapon: it forwards every dependency unchanged to LongrangeWeapon
 * and only reports its kind as ThingUse.Bow, which is the value slot lookups by thing use match
 * on.
 */
using Acme.Utils;
using Containers.Controllers;
using Installers;
using Other;
using DamageSystem;
using Survival.Drawers;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Things.Enums;

namespace Survival.Activities
{
    public class Bow : LongrangeWeapon
    {
        public Bow(ArmsData armsData, AudioPlayer audioPlayer,
            WeaponModels weaponModels, DamageManager damageManager, ArmsDrawer arms, GameTimer gameTimer, EndGameTimer endGameTimer, StackContainer belt, LongrangeHit longrangeHit, StackContainer backpack) :
            base(armsData, audioPlayer, weaponModels, damageManager, arms, gameTimer, endGameTimer, belt, longrangeHit, backpack)
        {
        }

        public override ThingUse Type => ThingUse.Bow;
    }
}
