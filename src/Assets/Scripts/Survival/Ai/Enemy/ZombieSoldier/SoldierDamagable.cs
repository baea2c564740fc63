/*
 * Creates the enemy's red map marker only once, keyed by the model uid plus the instance ID so
 * that several instances of one model get distinct markers; the marker's callback asks _caster to
 * attack this enemy.
 */
using Markers.Models;
using Survival.Ai.Enemy;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
public class SoldierDamagable : BaseDamageableView
{
    public override void CreateEnemyMarker(bool pulse)
    {
        if (_markerForEnemy == null)
        {
            _markerForEnemy = new Marker(_model.Uid + gameObject.GetInstanceID(), _model.MarkerIcon, transform.position, 15f, new Color(0.83137256f, 0.09411765f, 0.09411765f, 1f), new Color(0.83137256f, 0.09411765f, 0.09411765f, 1f), false, true, false, () =>
            {
                _caster.AttackEnemy(this);
            });
            _listenMarker.Fire(_markerForEnemy);
        }
    }
}
}
