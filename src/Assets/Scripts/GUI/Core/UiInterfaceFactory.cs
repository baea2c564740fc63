/*
 * Zenject factory that instantiates its prefab under the first child of the UIHudController
 * object, copies the root's layer to it and returns its T component.
 */
using UnityEngine;
using Zenject;

namespace Acme.Gui
{ 
    public class UiControllerFactory<T> : IFactory<T> where T: Object
    {
        readonly UIHudController _root;
        readonly DiContainer _container;
        readonly T _prefab;

        [Inject]
        public UiControllerFactory(UIHudController root, DiContainer container, T prefab)
        {
            _root = root;
            _container = container;
            _prefab = prefab;
        }

        public T Create()
        {
            // A missing prefab is logged with the root and first-child names and yields null.
            // Either way the root needs at least one child.
            if (_prefab == null)
            {
                Debug.LogErrorFormat("[{0}]| parrent = {1}, child = {2}. Prefab == null\n", GetType(), _root.name,
                    _root.transform.GetChild(0).name);
                return null;
            }

            var child = _container.InstantiatePrefab(_prefab, _root.transform.GetChild(0));
            child.layer = _root.gameObject.layer;
            return child.GetComponent<T>();
        }
    }
}
