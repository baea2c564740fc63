/*
 * Base for enemy controllers that run an enemy as a step machine. Initialiaze binds the spawned
 * object's move, attack, damage and drop components, clones the model, creates a health bar and
 * subscribes to signals; StartEnemy then resets the step marker and calls the subclass's
 * ActionStart. When EnemyActionDone arrives with this enemy's uid, OnActionDone looks up the
 * current Step in _sequence, moves the marker along its Done, Fail or AddAction transition and
 * calls ActionStart again. DoDamage tracks hit points and the health bar and calls OnDie at zero,
 * and Step holds one node of the transition table.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Construct.Model;
using DamageSystem.HealthBar;
using DamageSystem.HelthBar;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using DropContainers01;
using Markers.Models;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using static Survival.Ai.Vehicles.VehiclesSpawingManager;
using Survival.Signals;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public abstract class BaseEnemyManager : IEnemyManager, IDestroy
    { 
        [Inject] protected EnemyActionDone _actionDone;
        [Inject] protected EnemyCreate _enemyCreate;
        [Inject] protected EnemyDestroy _enemyDestroy;
        [Inject] protected EnemyFabric _enemyFabric;
        [Inject] protected VehicleArrivedToPoint _vehicleArrivedToPoint;
        [Inject] protected AnalyticsManager _analytics;
        
        /// <summary>
        /// Transition table supplied by the subclass; each Step's Id is matched against
        /// _markerForSequence.
        /// </summary>
        protected List<Step> _sequence;
        /// <summary>
        /// Id of the step currently running, which ActionStart switches on.
        /// </summary>
        protected int _markerForSequence;
        
        protected EnemyModel _model;
        protected GameObject _obj;
        
        
        protected IEnemyMove _move;
        protected IEnemyAttack _attack;
        protected DropContainerComponent _dropContainer;
        protected BaseDamageableView _damageable;
        protected float _currentHp;
        protected UIHealthBarPanel _healthBar;
        [Inject] private HealthBarManager _barManager;
        [Inject] protected readonly AddExpirience _addExpirience;

        private bool _isAlreadyPlayerKickUs = false;

        /// <summary>
        /// Set by OnDie and cleared by StartEnemy; while it is set, further lethal damage does not
        /// call OnDie again unless the uid contains ZombieCommando.
        /// </summary>
        protected bool adz;


        public EnemyModel GetModel => _model;

        /// <summary>
        /// Model uid plus the object's instance id, so two enemies built from the same model get
        /// different uids; OnActionDone relies on this to ignore other enemies' signals.
        /// </summary>
        public string GetUid => _model.Uid + _obj.GetInstanceID();
        public string GetTruncateUid => _model.Uid;

        public GameObject GetObject => _obj;

        /// <summary>
        /// Must run before StartEnemy, which uses the components, model and health bar bound here;
        /// components missing on the object stay null.
        /// </summary>
        public void Initialiaze(GameObject obj, EnemyModel model)
        {
            _obj = obj;
            _move = _obj.GetComponent<IEnemyMove>();
            _attack = obj.GetComponent<IEnemyAttack>();
            _damageable = obj.GetComponent<BaseDamageableView>();
            _dropContainer = obj.GetComponent<DropContainerComponent>();
            // The enemy works on the clone, so hit points and other changes made here go to this
            // copy and not to the passed model.
            _model = model.Clone();
            _healthBar = _barManager.Create(obj);
            _currentHp = _model.MaxHP;
            Listen();
        }

        public virtual void StartEnemy()
        {
            // Every enemy except the one with uid Shark reports a fight start.
            if(GetTruncateUid != "Shark"){
                _analytics.Event("fight.start");
            }
            _markerForSequence = 0;
            adz = false;
            _move.SetUid(GetUid);
            _attack.SetUid(GetUid);
            _damageable.SetModel(_model);
            // Announces the enemy before its first step runs.
            _enemyCreate.Fire(this);
            ActionStart();
            
        }

        public abstract void ActionStart();

        private void Listen()
        {
            if (_attack != null)
            {
                _attack.Listen();
            }


            // Every enemy instance subscribes to the same signals, which is why the handlers
            // filter by uid.
            _actionDone.Listen(OnActionDone);
            _vehicleArrivedToPoint.Listen(OnVehicleMoved);
        }

        protected virtual void OnVehicleMoved(string name, int point)
        {
        }

        protected int ScoreDamage()
        {
            // The upper bound is raised by one before the cast to int, so that MaxDamage itself
            // can be produced.
            return (int) UnityEngine.Random.Range(_model.MinDamage, _model.MaxDamage + 1);
        }

        private void OnActionDone(string uid, TypeEndAction type)
        {
            if (uid != GetUid) return;
            
            // -100 marks no match; if no Step has the current marker as Id, the signal is ignored
            // and no new step starts.
            int index = -100;
            for (int i = 0; i < _sequence.Count; i++)
            {
                // There is no break, so if several Steps share an Id the last one wins.
                if (_sequence[i].Id == _markerForSequence)
                {
                     index = i;
                }
            }
           
            if (index < 0 || index >= _sequence.Count) return;
            
            // End types not listed leave the marker unchanged but still restart the current step.
            switch (type)
            {
                case TypeEndAction.Done:
                    _markerForSequence = _sequence[index].TranstionWhenDone;
                    break;
                case TypeEndAction.Fail:
                    _markerForSequence = _sequence[index].TranstionWhenFail;
                    break;
                case TypeEndAction.AddAction:
                    _markerForSequence = _sequence[index].TranstionWhenAddAction;
                    break;
            }
            ActionStart();
        }

        protected virtual void OnDie()
        {
            adz = true;
            // Turns the body into a pickable drop container by enabling its container and moving
            // it to the DropContainer layer and tag.
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _obj.tag = "DropContainer";
      
            _enemyDestroy.Fire(this);
            _damageable.OnDie();
            _addExpirience.Fire(GetModel.Exp);
            // Ends with the fabric destroy call and unsubscribing the attack component; subclasses
            // that override OnDie replace this whole sequence.
            _enemyFabric.Destroy(_obj, true);
            _attack.Unlisten();
        }
        public void Destroy()
        {
            // Releasing the enemy means telling the damage view that it was picked up.
            _damageable.OnPickup();
        }

        public virtual void DoDamage(float damage)
        {
            // Reports a counterattack only on the first hit this instance takes, skipping Shark.
            if(GetTruncateUid != "Shark" && !_isAlreadyPlayerKickUs){
                _isAlreadyPlayerKickUs = true;
                _analytics.Event("fight.counterattack");
            }
            _currentHp -= damage;
            if (_currentHp <= 0)
            {
                
                // Lethal damage calls OnDie once. After adz is set, further hits continue below,
                // except for ZombieCommando uids, which call OnDie again on every lethal hit.
                if (!adz || GetTruncateUid.Contains("ZombieCommando"))
                {

                    D.Plain("[BaseEnemyManager] Enemy DIE!!!").Green.Log();
                    OnDie();
                    return;  
                }
            }

            // Near-full health snaps to full and hides the bar after 3 seconds; with MaxHP 100, a
            // value of 99.5 becomes 100 while 98 stays as it is. Negative damage can also reach
            // this branch.
            if (_currentHp >= (_model.MaxHP * 0.99f))
            {
                _currentHp = _model.MaxHP;
                DOVirtual.DelayedCall(3.0f,()=> {
                    _healthBar.AvailableToShow = false;
                    _healthBar.Show(false);
                });
            }

            // The bar shows the remaining fraction; 30 of 100 hit points gives 0.3.
            var currentHp = _currentHp / _model.MaxHP;
            _healthBar.SetNormalizedValue(currentHp);
            _healthBar.AvailableToShow = true;
            
            // Zero or negative damage updates the bar without playing the hit reaction.
            if (damage > 0)
            {
                _damageable.OnDamage();
            }
        }

        public virtual void Pause()
        {
            if (_move != null)
            {
                _move.Pause();
            }

            if (_attack != null)
            {
                _attack.Pause();
            }
        }

        public virtual void Resume()
        {
            if (_move != null)
            {
                _move.Resume();
            }

            if (_attack != null)
            {
                _attack.Resume();
            }
        }

        /// <summary>
        /// Like the drop part of OnDie, but it also switches off the MoveCollider child's capsule
        /// and any CharacterController, and it fires the destroy signal without destroying the
        /// object.
        /// </summary>
        protected void MakeDropContainer()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var model = _obj.transform.Find("MoveCollider");
            if (model != null)
            {
                model.GetComponent<CapsuleCollider>().enabled = false;
            }

            var ch = _obj.GetComponent<CharacterController>();
            if (ch != null)
            {
                ch.enabled = false;
            }
            _enemyDestroy.Fire(this);
        }
    }

    /// <summary>
    /// One node of an enemy's step table: Id is the step, and the three fields name the step to
    /// move to when its action ends Done, Fail or AddAction. Constructors that omit a transition
    /// leave it at 0, so that outcome returns to step 0.
    /// </summary>
    public class Step
    {
        public int Id;
        public int TranstionWhenDone;
        public int TranstionWhenFail;
        public int TranstionWhenAddAction;
        
        public Step(int id, int transtionWhenDone)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
          
        }
        
        public Step(int id, int transtionWhenDone, int transtionWhenFail)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
            TranstionWhenFail = transtionWhenFail;
        }
        
        public Step(int id, int transtionWhenDone, int transtionWhenFail, int transtionWhenAddAction)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
            TranstionWhenFail = transtionWhenFail;
            TranstionWhenAddAction = transtionWhenAddAction;
        }
    }
}
