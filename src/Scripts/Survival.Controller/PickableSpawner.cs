/*
 * Spawns floating pickables on a randomized timer and places them relative to the raft. Each
 * LateStep checks the spawn deadline. It spawns a mining item and, on every third expiry, an extra
 * non-mining item further out. Objects come from the pool manager, get a PickableComponent
 * injected through Zenject, and are positioned by sampling animation curves. Pause events freeze
 * the time left until the next spawn. Signals can trigger test spawns and track which special
 * items the player holds. Spawning happens only while the active scene is named "Game".
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Signals;
using Garmerix;
using Construct.Controllers;
using Markers.Models;
using Markers.Signals;
using Spreadsheets.Stepables;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Random = UnityEngine.Random;

namespace Survival.Controllers
{
    
    public class PickableSpawner : ILateStepable, IInitializable
    {
        /// <summary>
        /// Inspector-tunable spawn parameters. The curves act as acceptance probabilities over the
        /// normalized lateral offset, and Width scales that offset into world units.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public AnimationCurve Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            public AnimationCurve SpecialCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            public float Width = 100f;
            public int MaxSpawnObjects = 25;
  
            [Header("Spawn time")]
            public float Min = 4f;
            public float Max = 10f;
            
            /// <summary>
            /// Returns an absolute Time.time deadline. With the defaults it falls 4 to 10 seconds
            /// from now.
            /// </summary>
            public float Next()
            {
                return Time.time + Random.Range(Min, Max);
            }
        }

        /// <summary>
        /// Absolute time of the next scheduled spawn.
        /// </summary>
        private float _next;
        private Action<GameObject> _onSpawn;
        private readonly Settings _settings;
        private readonly PoolManager _pool;
        private readonly ItemGenerator _generator;
        private readonly ListenMarker _listen;
        private readonly UnlistenMarker _unlisten;
        private readonly Pause _onPause;
        private readonly TestSpawnPickable _spawnPickable;
        private readonly AddSpecialItem _addSpecial;
        private readonly RemoveSpecialItem _removeSpecial;
        private readonly Builder _builder;

        private readonly List<string> _spawnedSpecialItems = new List<string>();
        /// <summary>
        /// Uids of special items currently held, kept unique by OnGetSpecial.
        /// </summary>
        private readonly List<string> _specialItems = new List<string>();
        /// <summary>
        /// Each marker is moved every LateStep to follow its transform, 0.7 units above it.
        /// </summary>
        private readonly Dictionary<Marker, Transform> _markers = new Dictionary<Marker, Transform>();
        
        private float _timeDifference;
        private bool _isPause;
        private bool _isTutorialDone;
        private UIGameWorldRaycast _caster;
        private readonly DiContainer _di;
        private int _index;
        private readonly AnalyticsRaft _analyticsRaft;
        /// <summary>
        /// Counts timer expiries so that every third one also spawns a non-mining item.
        /// </summary>
        private int _pauseForNotMining;

        /// <summary>
        /// The constructor registers this spawner on the pool and initializes the generator. It
        /// also schedules the first spawn and subscribes to pause, so pause tracking works before
        /// Listen is called.
        /// </summary>
        public PickableSpawner(Settings settings, ItemGenerator generator, PoolManager pool,
            Pause onPause, TestSpawnPickable spawnPickable, AddSpecialItem getSpecial,
            RemoveSpecialItem useSpecial, DiContainer di, Builder builder, ListenMarker listen,
            UnlistenMarker unlisten, AnalyticsRaft analyticsRaft)
        {
            _onPause = onPause;
            _spawnPickable = spawnPickable;
            _addSpecial = getSpecial;
            _removeSpecial = useSpecial;
            _builder = builder;
            _analyticsRaft = analyticsRaft;
            _listen = listen;
            _unlisten = unlisten;
            _settings = settings;
            _generator = generator;
            _pool = pool;
            _di = di;
            _pool.Spawner = this;
            _next = _settings.Next();
            _generator.Initialize();
            _onPause.Listen(OnPause);
        }
        
        /// <summary>
        /// Saves the remaining time on pause and restores it relative to the new time on resume.
        /// For example, with _next=50, pausing at 45 keeps 5, and resuming at 120 sets _next to
        /// 125.
        /// </summary>
        private void OnPause(bool b)
        {
            _isPause = b;
            if (b)
            {
                _timeDifference = _next - Time.time;
            }
            else
            {
                _next = _timeDifference + Time.time;
            }
        }

        /// <summary>
        /// Only one spawn callback is kept; a second Listen replaces the first.
        /// </summary>
        public void Listen(Action<GameObject> onSpawn)
        {
            _onSpawn = onSpawn;
            _spawnPickable.Listen(OnTestSpawn);
            _pool.Listen(OnInstantiate);
            _addSpecial.Listen(OnGetSpecial);
            _removeSpecial.Listen(OnUseSpecial);
        }

        private void OnUseSpecial(string obj)
        {
            _specialItems.Remove(obj);
        }

        private void OnGetSpecial(string obj)
        {
            if (!_specialItems.Contains(obj))
            {
                _specialItems.Add(obj);
            }
        }

        private void OnTestSpawn(string obj)
        {
            InstantiateItem(_generator.Get(obj), true);
        }

        /// <summary>
        /// Also drops the pause subscription made in the constructor, so after this call pausing no
        /// longer shifts the spawn deadline.
        /// </summary>
        public void Unlisten()
        {
            _onSpawn = null;
            _pool.Unlisten();
            _spawnPickable.Unlisten(OnTestSpawn);
            _addSpecial.Unlisten(OnGetSpecial);
            _removeSpecial.Unlisten(OnUseSpecial);
            
            _onPause.Unlisten(OnPause);
        }

        /// <summary>
        /// Runs for objects the pool creates, so InstantiateItem can find a PickableComponent on
        /// them.
        /// </summary>
        private void OnInstantiate(GameObject gameObject)
        {
            gameObject.AddComponent<PickableComponent>();
        }

        public bool IsPaused => _isPause;

        /// <summary>
        /// Rescheduling happens inside InstantiateItem. If a spawn is skipped before that, _next
        /// stays in the past and a spawn is attempted again on the next frame. Trace of the
        /// counter: expiries 1 and 2 spawn one item; expiry 3 spawns two and resets it to 0.
        /// </summary>
        public void LateStep()
        {
            if (_next < Time.time)
            {
                SpawnItem(true);

                _pauseForNotMining++;
                if (_pauseForNotMining > 2)
                {
                    _pauseForNotMining = 0;
                    SpawnItem(false);
                }
            }

            foreach (KeyValuePair<Marker,Transform> pair in _markers)
            {
                pair.Key.Position = pair.Value.position + Vector3.up * 0.7f;
            }
        }

        /// <summary>
        /// Returns early outside the "Game" scene or when the generator yields nothing. In both
        /// cases the deadline is not moved.
        /// </summary>
        private void SpawnItem(bool forMining)
        {
            var activeScene = SceneManager.GetActiveScene();
            if (activeScene.name != "Game")
                return;
            
            IPickable item = _generator.Get();
            if (item == null)
            {
                return;
            }
            _analyticsRaft.SpawnFloatingItem(item.Uid);
            InstantiateItem(item, forMining);
        }

        public void SpawnEditor()
        {
            SpawnItem(false);
        }

        /// <summary>
        /// A pool miss reschedules the next spawn. A pooled object without a PickableComponent
        /// returns false without rescheduling. The base x offset is the sampled value times Width,
        /// in ±0.5·Width for regular items and ±0.1·Width for special ones, before GetNewPosition
        /// moves it.
        /// </summary>
        private bool InstantiateItem(IPickable item, bool forMining, Action desctroyed = null)
        {
            var activeScene = SceneManager.GetActiveScene();
            if (activeScene.name != "Game")
                return false;
            
            GameObject gameObject = _pool.Get(item.Uid, forMining);
            if (gameObject == null)
            {
                _next = _settings.Next();
                return false;
            }

            Transform transform = gameObject.transform;
            var pickable = gameObject.GetComponent<PickableComponent>();
            if (pickable == null)
            {
                return false;
            }
            
            _di.Inject(pickable);
            pickable.Uid = item.Uid;
            pickable.Enable();

            if (_onSpawn != null)
            {
                _onSpawn(gameObject);
            }

            if (!item.Special)
            {
                transform.localPosition = new Vector3(GetPosition() * _settings.Width, 0, 0);
            }
            else
            {
                pickable.Special = true;
                transform.localPosition = new Vector3(GetSpecialPosition() * _settings.Width, 0, 0);
            }

            transform.localPosition = GetNewPosition(transform.localPosition, forMining);
            transform.rotation = Quaternion.identity;
            CreateMarker(pickable);
            desctroyed = pickable.Destroy;
            if (desctroyed != null)
            {
                pickable.OnDestroy += desctroyed;
            }
            // Reached only on success; the next deadline is drawn from the Settings range.
            _next = _settings.Next();
            return true;
        }
        
        public void CreateMarker(PickableComponent pickable)
        {
        }

        /// <summary>
        /// Mining spawns keep the sampled offset. Other spawns are pushed to a random side beyond
        /// the raft and moved forward in z. Example: raft x length 10 (magnitude 8), Width 100,
        /// offset -20, side -1, random 40 gives x = -(8+20) - (100+40) = -168. Since |x| is at
        /// least raft x length + 2, it is kept.
        /// </summary>
        private Vector3 GetNewPosition(Vector3 pos, bool forMining)
        {
            
            if(forMining) return  pos; 
            var xMagnitude = _builder.GetRaftLengthByCoordX() - 2;
            var direction = UnityEngine.Random.Range(0, 2);
            if (direction == 0)
            {
                direction = -1;
            }
            
            // Caps how far the raft's size can push spawns out to 30 units.
            if(xMagnitude > 30)
            {
                xMagnitude = 30;
            }
            pos = new Vector3(direction * (xMagnitude + Math.Abs(pos.x)), pos.y, pos.z);
            
            if (!forMining)
            {
                pos += new Vector3(direction * (_settings.Width + Random.Range(0, _settings.Width)), 0, 0);
            }
           
            pos += new Vector3(0, 0, _builder.GetRaftLengthByCoordZ() + 1);

            // Any result closer than raft x length + 2 is snapped to that distance on the positive
            // side, whichever side was chosen.
            if (Math.Abs(pos.x) < _builder.GetRaftLengthByCoordX() + 2)
            {
                pos = new Vector3(_builder.GetRaftLengthByCoordX() + 2, pos.y, pos.z);
            }
            
            return pos;
        }
        
        /// <summary>
        /// Rejection sampling: a uniform offset in ±0.5 is accepted with probability equal to the
        /// curve value there. After 100 rejections it falls back to a plain uniform draw.
        /// </summary>
        private float GetPosition()
        {
            for (var i = 0; i < 100; i++)
            {
                var p = Random.Range(-.5f, .5f);
                if (Random.value < _settings.Curve.Evaluate(p))
                {
                    return p;
                }
            }

            return Random.Range(-.5f, .5f);
        }


        /// <summary>
        /// Samples only within ±0.1, but the fallback after 100 rejections draws from the wider
        /// ±0.5 range.
        /// </summary>
        private float GetSpecialPosition()
        {
            for (var i = 0; i < 100; i++)
            {
                var p = Random.Range(-.1f,  .1f);
                if (Random.value < _settings.SpecialCurve.Evaluate(p))
                {
                    return p;
                }
            }

            return Random.Range(-.5f, .5f);
        }

        /// <summary>
        /// Zenject calls this after construction; it caches the scene's UIGameWorldRaycast found at
        /// that moment.
        /// </summary>
        public void Initialize()
        {
            _caster = GameObject.FindObjectOfType<UIGameWorldRaycast>();
        }
    }
}
