/*
 * Stores the width of a HUD interface root in a shared static, and provides a Zenject factory that
 * instantiates prefabs under that root.
 */
using UnityEngine;
using Zenject;

namespace Acme.Gui
{
    public class UIHudInterface : MonoBehaviour
    {
        public static float Width { get; private set; }
        private void Start()
        {
            // Only an instance whose width is still unset writes it; if the measured width is
            // zero, a later instance tries again.
            if (Width == 0)
            {
                var rectTrans = GetComponent<RectTransform>();
                Width = rectTrans.sizeDelta.x;
            }
        }
    }

    public class UiInterfaceFactory<T> : IFactory<T> where T : Object
    {
        readonly UIHudInterface _root;
        readonly DiContainer _container;
        readonly T _prefab;

        [Inject]
        public UiInterfaceFactory(UIHudInterface root, DiContainer container, T prefab)
        {
            _root = root;
            _container = container;
            _prefab = prefab;
        }

        public T Create()
        {
            var child = _container.InstantiatePrefab(_prefab, _root.transform);
            // Only the new top object takes the root's layer; its children keep their own.
            child.layer = _root.gameObject.layer;
            return child.GetComponent<T>();
        }
    }
}
