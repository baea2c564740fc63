/*
 * Holds at most one charged projectile and fires it from the screen center. Charge instantiates
 * the ammo prefab under the ammo slot and injects it through the container. Shoot moves the
 * projectile under one shared root object, makes its rigidbody dynamic, pushes it along the camera
 * ray and records it for removal ten seconds later. Update removes expired shots, and DestroyAmmo
 * removes one early.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;


namespace Survival.Activities
{
    public class LongrangeShooter : MonoBehaviour
    {

        [SerializeField] private Transform _placeForAmmo;
        [SerializeField] private Ammo _myAmmoPrefab;

        [Inject] private DiContainer _di;

        private bool _isCharge = false;

        private Ammo _currentChargedAmmo;

        private Transform _parent;

        class ShootedAmmo
        {
            public GameObject Obj;
            public float TimeForDestroy;
            public ShootedAmmo(GameObject obj, float timeForDestroy)
            {
                Obj = obj;
                TimeForDestroy = timeForDestroy;
            }
        }

        List<ShootedAmmo> _ammo = new List<ShootedAmmo>();
        List<int> _numbersForDestory = new List<int>();


        public void Charge()
        {
            // A second Charge without a Shoot only logs and keeps the current projectile.
            if (_isCharge)
            {
                Debug.Log("ошибка. уже заряжено, хватит");
                return;
            }

            _currentChargedAmmo = Instantiate(_myAmmoPrefab, _placeForAmmo, false);
            _di.Inject(_currentChargedAmmo);
            _isCharge = true;
        }

        public void Shoot()
        {
            if (_isCharge == false)
            {
                Debug.Log("ошибка. не заряжено");
                return;
            }

            CreateParent();

            _currentChargedAmmo.transform.SetParent(_parent);
            _currentChargedAmmo.gameObject.layer = 0;

            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));

            var rB = _currentChargedAmmo.GetComponent<Rigidbody>();

            rB.isKinematic = false;
            // The force is applied once with the default force mode, a fixed 500 along the view
            // ray, so the shot's speed depends on the rigidbody's mass.
            rB.AddForce(ray.direction * 500f);
            _isCharge = false;

            _ammo.Add(new ShootedAmmo(_currentChargedAmmo.gameObject, Time.time + 10f));
        }

        void CreateParent()
        {
            if (_parent == null)
            {
                _parent = new GameObject("Ammo").transform;
            }
        }

        public void DestroyAmmo(GameObject forDestroy)
        {
            if (forDestroy == null) return;


            // Matched by instance ID; only the first matching entry is destroyed and removed.
            for (int i = 0; i < _ammo.Count; i++)
            {
                if (_ammo[i].Obj != null)
                {
                    if (_ammo[i].Obj.GetInstanceID() == forDestroy.GetInstanceID())
                    {
                        Destroy(_ammo[i].Obj);
                        _ammo.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        private void Update()
        {
            _numbersForDestory.Clear();

            for (int i = 0; i < _ammo.Count; i++)
            {
                if (_ammo[i].TimeForDestroy < Time.time)
                {
                    _numbersForDestory.Add(i);
                }
            }

            // Indices were gathered in ascending order and are removed from the last, so each
            // removal leaves the remaining indices valid. For example, with entries 1 and 3
            // expired, removing 3 first keeps 1 pointing at the same entry.
            for (int i = _numbersForDestory.Count - 1; i >= 0; i--)
            {
                if (_ammo[_numbersForDestory[i]].Obj != null)
                {
                    Destroy(_ammo[_numbersForDestory[i]].Obj);

                    _ammo.RemoveAt(_numbersForDestory[i]);
                }
            }

        }
    }
}
