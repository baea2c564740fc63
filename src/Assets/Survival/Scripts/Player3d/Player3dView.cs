/*
 * Keeps a character preview dressed to match the equipment storage. Start dresses it once. While
 * paused, when the pause signal also switches this camera on, Update compares each equipment cell
 * with the last snapshot by item Uid and rebuilds only on a change. A rebuild first snapshots the
 * cells and fires "<uid>.off" and "<uid>.on" signals for cells whose item changed. It then shows
 * every body part and hides every cloth. Finally, for each equipped item with a cloth entry, it
 * hides that entry's listed body parts and shows that cloth while hiding other cloth of the same
 * class.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Survival.Player3d
{
    public class Player3dView : MonoBehaviour
    {
        [SerializeField] private GameObject _player;
        private enum TypeBodyParts
        {
            Arms,
            Legs,
            Body,
            Head,
            Foots,
            Hands
        }

        [System.Serializable]
        private class Cloth
        {
            public string Uid;
            public Things.Enums.ThingClass Type;
            public GameObject Obj;
            public TypeBodyParts[] DisableBodyParts;
        }

        [System.Serializable]
        private class BodyParts
        {
            public TypeBodyParts Type;
            public GameObject Obj;
        }

        [Header("Одежда")]
        [SerializeField] private List<BodyParts> _bodyParts;
        [SerializeField] private List<Cloth> _cloth;

        [Inject(Id = "equipment")] private Containers.IStorage _equipment;
        [Inject] private Acme.Gui.Signals.Pause _pause;
        [Inject] private readonly Survival.Signals.CharacteristicChanged _characteristicChanged;
        
        private bool _isPause;
        private Camera _camera;
        private Things.Models.Item[] _currentCloth;
        
        
        private void Put(Things.Models.Item item)
        {
            if (item == null)
                return;

            // Cloth is matched on the item's Uid string. Items without an entry leave the preview
            // unchanged.
            var cloth = _cloth.Find(x => x.Uid == item.Uid.Uid);

            if (cloth == null)
                return;

            DisableBodyParts(cloth.DisableBodyParts);
            EnableNeededCloth(item.Kind, cloth.Uid);
        }

        private void DisableBodyParts(TypeBodyParts[] parts)
        {
            for (int i = 0; i < _bodyParts.Count; i++)
            {
                if (parts.Contains(_bodyParts[i].Type))
                    _bodyParts[i].Obj.SetActive(false);
            }
        }

        private void EnableNeededCloth(Things.Enums.ThingClass type, string uid)
        {
            // All cloth of the item's class is hidden first, so only one of that class stays
            // visible. The matching cloth is then shown.
            var noNeedCloth = _cloth.FindAll(x => x.Type == type);
            foreach (var cloth in noNeedCloth)
            {
                cloth.Obj.SetActive(false);
            }

            var neededCloth = _cloth.Find(x => x.Uid == uid);
            // Put has already found an entry with this uid, so this lookup is not null when called
            // from there.
            neededCloth.Obj.SetActive(true);
        }

        public void SetAngle(float angle)
        {
            _player.transform.eulerAngles = new Vector3(_player.transform.eulerAngles.x, angle,
                _player.transform.eulerAngles.z);
        }

        private void Update()
        {
            if (!_isPause)
                return;

            // A missing snapshot forces a rebuild. CheckClothChanged also assumes the snapshot has
            // as many entries as the equipment.
            if (_currentCloth != null && !CheckClothChanged())
                return;
            
            UpdateCloth();
        }

        public void UpdateCloth()
        {
            CreateCurrentCloth();
            InitCloth();
            SetCloth();
        }

        private void CreateCurrentCloth()
        {
            var currentCloth = new Things.Models.Item[_equipment.Length];

            for (int i = 0; i < _equipment.Length; i++)
            {
                var item = _equipment.Cells[i].Thing;

                currentCloth[i] = item;
                // On the first rebuild there is no previous snapshot, so each equipped item fires
                // only its ".on" signal.
                Changed(_currentCloth != null ? _currentCloth[i] : null, item);
            }

            _currentCloth = currentCloth;
        }

        private void Changed(Things.Models.Item before, Things.Models.Item after)
        {
            // This compares references. A different instance with the same Uid still fires ".off"
            // then ".on", even though CheckClothChanged, which compares by Uid, would not report
            // it.
            if (before == after)
                return;

            ChangeFire(before, ".off");
            ChangeFire(after, ".on");
        }

        private void ChangeFire(Things.Models.Item item, string on)
        {
            if (item == null)
                return;

            var uidOn = item.Uid.Uid + on;
            _characteristicChanged.Fire(uidOn);
        }

        /// <summary>
        /// Reports a change when a cell became empty, became filled, or holds an item with a
        /// different Uid from the snapshot.
        /// </summary>
        private bool CheckClothChanged()
        {
            for (int i = 0; i < _equipment.Length; i++)
            {
                if (_equipment.Cells[i].Thing == null && _currentCloth[i] != null)
                    return true;
                if (_equipment.Cells[i].Thing != null && _currentCloth[i] == null)
                    return true;
                if (_equipment.Cells[i].Thing != null && _currentCloth[i] != null)
                {
                    if (_equipment.Cells[i].Thing.Uid.Uid != _currentCloth[i].Uid.Uid)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resetting everything first means removed items lose their cloth and their hidden body
        /// parts reappear before SetCloth re-applies the current items.
        /// </summary>
        private void InitCloth()
        {
            foreach (var part in _bodyParts)
            {
                part.Obj.SetActive(true);
            }

            foreach (var cl in _cloth)
            {
                cl.Obj.SetActive(false);
            }
        }

        private void SetCloth()
        {
            foreach (var item in _currentCloth)
            {
                Put(item);
            }
        }

        private void Awake()
        {
            // The subscription made here is removed in OnDestroy with the same handler.
            _pause.Listen(OnPause);
        }

        private void Start()
        {
            UpdateCloth();
        }

        private void OnDestroy()
        {
            _pause.Unlisten(OnPause);
        }

        private void OnPause(bool state)
        {
            _isPause = state;
            // The camera is looked up on the first pause callback. Pausing shows the preview and
            // unpausing hides it.
            if(_camera == null)
                _camera = GetComponent<Camera>();
            _camera.enabled = state;
        }
    }
}
