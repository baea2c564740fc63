/*
 * Controls a shark enemy that idles, approaches and bites a raft piece, moves to and attacks the
 * player, and returns on a game timer. ActionStart runs the case for _markerForSequence. Markers 0
 * to 5 act while the shark is alive, and OnDie sets marker 6, which leads to the pickup state 7.
 * The next raid is scheduled with _gameTimer; OnEndGameTimer starts the attack once the timer id
 * matches, or defers it while paused until Resume. Damage during the bite can drive the shark
 * away, and healing runs through DoDamage with negative amounts.
 */
using System;
using Acme.Gui.Signals;
using Acme.Utils;
using Garmerix;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy;
using Quests;
using Spreadsheets;
using Survival;
using Survival.Activities;
using Survival.Ai;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.EnemyShark
{
    public class ManagerEnemyShark : BaseEnemyManager
    {
        /// <summary>
        /// Bounds for GetRandomAttackTime. Both are inclusive because the int Random.Range is
        /// called with the maximum plus one.
        /// </summary>
        private const int MIN_DELAY_NEXT_ATTACK = 180;
        private const int MAX_DELAY_NEXT_ATTACK = 360;
        /// <summary>
        /// Fixed delay used after a raft piece has been destroyed.
        /// </summary>
        private const int DELAY_ATTACK_IF_PLAYER_FOOL = 180;

        /// <summary>
        /// Divisor for each partial heal and the duration handed to _damageable.RestoreHP.
        /// </summary>
        private const float TIME_TO_RESTORE_HEALTH = 5f;
        
        
        /// <summary>
        /// Health when the current restore began; partial heals are sized from it.
        /// </summary>
        private float   _fixedHP;
        
        [Inject] private Statistics.Signals.StatisticEvent _statisticEvent;
        [Inject] private Statistics.Signals.StatisticsInc _statisticsInc;
        [Inject] private Statistics.StatisticsManager _statistics;

        [Inject] private EventMessage _eventMessage;
        [Inject] private Builder _builder;
        [Inject] private PlayerManager _playerManager;
        [Inject] private EnemySpawingManager _enemySpawingManager;
        [Inject] private AnalyticsRaft _analyticsRaft;
        [Inject] private PlayerOnIsland _playerOnIsland;
        
        [Inject] private GameTimer   _gameTimer;
        [Inject] private global::Installers.EndGameTimer _endGameTimer;
        [Inject] private SharkAttacked _sharkAttacked;
        
        private bool    _newPlayer;
        /// <summary>
        /// Id returned by _gameTimer for the pending raid, or 0 after it fires.
        /// </summary>
        private int     _timerNextAttack;
        
        /// <summary>
        /// Object returned by the mover in step 1; step 3 removes its construction.
        /// </summary>
        public GameObject _targer;
        private bool    _isPlayerOnIsland;
        private bool    _isPause;
        /// <summary>
        /// Set when the raid timer ends during a pause, so that Resume restarts it.
        /// </summary>
        private bool    _needAttack;
        
        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            
            // For example, with MaxHP 100, damage bringing health from 90 to 80 makes the shark
            // leave, while at 81 it keeps biting. Health 0 and steps other than 2 do not qualify.
            if (_currentHp > 0 && 
                _currentHp <= _model.MaxHP * 0.8 && 
                _markerForSequence == 2)
            {
                _attack.Stop();
                _enemyDestroy.Fire(this);
                _actionDone.Fire(GetUid, TypeEndAction.Fail);
                
                _statisticsInc.Fire("Shark.SailAway");
                _eventMessage.Fire("SharkAttack", global::Survival.Windows.EventMessageType.Finish);
                
                // Ignored if a raid timer is already pending.
                StartTimerNextAttack(GetRandomAttackTime());
                
                _sharkAttacked.Fire(false);
                _analyticsRaft.SharkAwayOfRaft();
            }
        }
        
        public override void ActionStart()
        {
            if (_sequence == null)
            {
                // The timer listener and the step list are set up once, on the first call.
                _endGameTimer.Listen(OnEndGameTimer);
                GenerateLogic();
            }

            // Rechecked on every step.
            _newPlayer = CheckNewPlayer();

            switch (_markerForSequence)
            {
                case 0:
                    _damageable.DestroyEnemyMarker();
                    
                    StartRestoreHP();
                    // Idle receives the movement speed and a flag that is empty unless the player
                    // is new.
                    _move.Idle(_model.MovementSpeed.ToString(), !_newPlayer ? string.Empty : "newplayer");
                    
                    // New players get no raid timer from idling.
                    if(!_newPlayer)
                        StartTimerNextAttack(GetRandomAttackTime());
                    break;
                case 1:
                    // While the player is on an island, steps 1 and 2 report Fail instead of
                    // acting.
                    if (_isPlayerOnIsland)
                    {
                        _actionDone.Fire(GetUid, TypeEndAction.Fail);
                        return;
                    }
                    
                    StartRestoreHP();
                    
                    _targer      = _move.MoveToNearObject(5f, null);

                    // The attack signals only fire when the mover returned a target.
                    if (_targer != null)
                    {
                        _analyticsRaft.SharkRaftAttack();
                        _sharkAttacked.Fire(true);
                        _enemyCreate.Fire(this);
                    }
                    
                    
                    break;
                case 2:
                    if (_isPlayerOnIsland)
                    {
                        _actionDone.Fire(GetUid, TypeEndAction.Fail);
                        return;
                    }
                    
                    _damageable.CreateEnemyMarker(true);
                    // SharkEvent fires its statistic and start message before the attack begins,
                    // and it supplies the mode string.
                    _attack.MeleeAttack(SharkEvent());
                    break;
                case 3:
                    _attack.Stop();
                    _enemyDestroy.Fire(this);

                    // Removes the bitten piece, then reports Done and schedules the next raid with
                    // the fixed delay.
                    RaftDestroy(_targer);

                    _actionDone.Fire(GetUid, TypeEndAction.Done);

                    StartTimerNextAttack(DELAY_ATTACK_IF_PLAYER_FOOL);
                    break;
                case 4:
                    StartRestoreHP();
                    _move.MoveTo(3f);
                    break;
                case 5:
                    _attack.MeleeAttack("player",
                        ScoreDamage().ToString(), _model.AttackSpeed.ToString());
                    break;
                case 6:
                    _damageable.StopRestoreHP();
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.Stop();
                    // Plays animation 1 without an end callback.
                    _move.StartAnimation(1, null);
                    break;
                case 7:
                    _damageable.StopRestoreHP();
                    _damageable.CreateMarkerForPickUp();
                    MakePickable();
                    _move.Stop();
                    _attack.Stop();
                    
                    // Stops receiving raid timers once the body is a pickup.
                    _endGameTimer.Unlisten(OnEndGameTimer);
                    break;
            }
        }

        private void StartTimerNextAttack(int delayForNextAttack)
        {
            // Only one timer is pending at a time, and a later request with another delay is
            // dropped.
            if(_timerNextAttack <= 0)
                _timerNextAttack = _gameTimer.StartWithoutSave(delayForNextAttack);
        }

        private void OnEndGameTimer(int id)
        {
            // Timers with other ids are ignored.
            if (id != _timerNextAttack)
                return;
            
            _timerNextAttack = 0;
            
            // Markers 6 and 7 follow death, so a dead shark starts no attack.
            if (_attack != null && _markerForSequence < 6)
            {
                if (_isPause)
                {
                    _needAttack = true;
                    return;
                }
                
                _attack.StartTimerForNextAttack();
            }
        }

        public override void Pause()
        {
            base.Pause();
            _isPause = true;
        }

        public override void Resume()
        {
            base.Resume();
            _isPause = false;
            
            if (_needAttack)
            {
                _needAttack = false;
                // The deferred raid restarts through a new timer with delay 1 rather than at once.
                StartTimerNextAttack(1);
            }
        }

        public override void StartEnemy()
        {
            // Starts listening for island visits so that steps 1 and 2 can bail out.
            _playerOnIsland.Listen(OnPlayerOnIsland);
            
            _markerForSequence = 0;
            
            adz = false;
            
            _damageable.SetModel(_model);
            
            _attack.SetUid(GetUid);
            _move.SetUid(GetUid);
            ActionStart();
        }

        private bool CheckNewPlayer()
        {
            var player = _playerManager.GetPlayerJson();
            // True when a player record exists and the tutorial is not done.
            return player != null && !EventQuestStarter.TutorialDone;
        }
        
        /// <summary>
        /// Unlike the swimmer's version, this leaves the colliders enabled.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");

            _enemyDestroy.Fire(this);
        }

        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _analyticsRaft.SharkKilled();
            _attack.Unlisten();
            _playerOnIsland.Unlisten(OnPlayerOnIsland);

            // Death jumps straight to marker 6 and runs it now; after that, the spawner is asked
            // to restart the shark.
            _markerForSequence = 6;
            ActionStart();
            
            _enemySpawingManager.SharkRestart();
        }
        
        private void OnPlayerOnIsland(bool cond, global::Survival.Activities.Index index)
        {
            _isPlayerOnIsland = cond;
        }

        private void StartRestoreHP()
        {
            // A shark at full health skips restoring.
            if (_currentHp < _model.MaxHP)
            {
                _fixedHP = _currentHp;
                _damageable.RestoreHP(TIME_TO_RESTORE_HEALTH, RestoreHP);
            }
        }
        
        /// <summary>
        /// For example, MaxHP 100 and _fixedHP 60 heal 8 per partial call, or 40 over five calls;
        /// the final call passes -MaxHP.
        /// </summary>
        private void RestoreHP(bool endRestore)
        {
            if (endRestore)
                DoDamage(-_model.MaxHP);
            else
                DoDamage(-(_model.MaxHP - _fixedHP) / TIME_TO_RESTORE_HEALTH);
        }

        private void RaftDestroy(GameObject target)
        {
            _statisticsInc.Fire("shark.destroyBuild");
            _eventMessage.Fire("SharkAttack", global::Survival.Windows.EventMessageType.Finish);
            _eventMessage.Fire("SharkDestroy", global::Survival.Windows.EventMessageType.Timer);
            _sharkAttacked.Fire(false);
            
            // The messages and the attacked flag are sent even when nothing is removed.
            if (target == null)
                return;
            
            var model = target.GetComponent<ConstructionInstance>();

            if (model == null)
                return;

            // Removes the piece through Builder by its construction Uid; the analytics event
            // follows only when a piece is removed.
            _builder.RemoveObject(model.Uid);
            
            _analyticsRaft.SharkDestructPieceOfRaft();
        }
        
        private int GetRandomAttackTime()
        {
            return UnityEngine.Random.Range(MIN_DELAY_NEXT_ATTACK, MAX_DELAY_NEXT_ATTACK + 1);
        }
        
        private string SharkEvent()
        {
            _statisticsInc.Fire("shark.event");
            _eventMessage.Fire("SharkAttack", global::Survival.Windows.EventMessageType.Start);
            
            return "normal";
        }
        
        private void GenerateLogic()
        {
            // No step from 0 to 5 lists 6, so steps 6 and 7 begin from OnDie setting the marker.
            _sequence = new System.Collections.Generic.List<Step>
            {
                new Step(0, 1, 0, 4),
                new Step(1, 2, 0, 4),
                new Step(2, 3, 0),
                new Step(3, 0, 0),
                new Step(4, 5, 0, 4),
                new Step(5, 4, 0),

                new Step(6, 7, -1),
                new Step(7, -1, -1)
            };
        }
    }
}
