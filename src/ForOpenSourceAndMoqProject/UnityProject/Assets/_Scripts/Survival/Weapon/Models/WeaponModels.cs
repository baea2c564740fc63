/*
 * Defines weapon stats and a scriptable asset that holds a list of them, looked up by uid. Clone
 * copies every field into a new WeaponModel. Get returns the first entry with a matching uid, or
 * null when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Weapon.Models {
  [Serializable]
  public class WeaponModel {
    public enum EType {
      Melee,
      LongRange
    }

    public string Uid;
    public string Icon;
    public EType Type;
    public float Range;
    public int Rare;
    public float Durability;
    public float MinDamage;
    public float MaxDamage;
    public float TimeForAttack;
    public string Ammo;

    /// <summary>
    /// Every field is a value type, an enum or a string, so the copy shares no mutable state with
    /// the source.
    /// </summary>
    public WeaponModel Clone() {
      return new WeaponModel() {
        Uid = Uid,
        Icon = Icon,
        Range = Range,
        Type = Type,
        Rare = Rare,
        Durability = Durability,
        MinDamage = MinDamage,
        MaxDamage = MaxDamage,
        TimeForAttack = TimeForAttack,
        Ammo = Ammo,
      };
    }
  }
  
  [CreateAssetMenu(menuName = "Weapon/WeaponFromSheet", fileName = "WeaponModels")]
  public class WeaponModels : Survival.Models.DownloadableScriptableObject {
    #region Fields

    [SerializeField]
    [FormerlySerializedAs("_weapons")]
    private List<WeaponModel> _weapons;
    #endregion

    #region Public API

    public WeaponModel Get(string uid) {
      return _weapons.FirstOrDefault(w => w.Uid == uid);
    }

    /// <summary>
    /// Empties the list in place, after which Get returns null for every uid.
    /// </summary>
    public override void Clear() {
      _weapons.Clear();
    }
    #endregion
  }
}
