/*
 * Shows a placement preview for a construction. Right or Wrong gets the construction's preview
 * object from the injected factory, parents it under this object, paints its active mesh renderers
 * with the matching material and moves the preview to the given pose. The _isActive flag mirrors
 * the object's active state, so Hide and Show toggle only when needed. _mesh remembers the current
 * preview, so a repeated call for the same one skips reparenting.
 */
using Construct.Model;
using UnityEngine;
using Zenject;

namespace Survival.Widgets {
    public class BuilderPreview : MonoBehaviour {
        [SerializeField]
        private Material _right;
        [SerializeField]
        private Material _wrong;

        public Material MaterialForSelect;

        [Inject]
        private PreviewFactory _factory;

        private MeshRenderer[] _renderer;

        private Transform _transform;

        private GameObject _mesh;

        private Vector3 _posForGizmo;

        private bool _isActive = true;

        /// <summary>
        /// _transform is set only here, so Show relies on Start having run first.
        /// </summary>
        private void Start() {
            _transform = GetComponent<Transform>();
        }

        public void Hide() {
            if (_isActive) {
                gameObject.SetActive(false);
                _isActive = false;
            }
        }

        public void Right(Construction construction, Vector3 position, Quaternion rotation) {
            Show(_right, _factory.Get(construction), position, rotation);
        }

        public void Wrong(Construction construction, Vector3 position, Quaternion rotation) {
            Show(_wrong, _factory.Get(construction), position, rotation);
        }

        private void Show(Material material, GameObject prefab, Vector3 position, Quaternion rotation) {
            // активировать при необходимости.
            if (!_isActive) {
                gameObject.SetActive(true);
                _isActive = true;
            }

            // если предпросмотр - новый, скрыть старый и активировать новый.
            if (_mesh != prefab) {
                // The previous preview is only deactivated, not destroyed, and it stays under this
                // object.
                if (_mesh != null)
                    _mesh.SetActive(false);

                _mesh = prefab;
                _mesh.SetActive(true);
                _mesh.transform.SetParent(_transform, false);
                _mesh.transform.localPosition = new Vector3();
                _mesh.transform.rotation = new Quaternion();
            }

            // GetComponentsInChildren skips inactive objects by default, so hidden earlier
            // previews keep their materials.
            _renderer = GetComponentsInChildren<MeshRenderer>();
            foreach (var r in _renderer) {
                // Renderer.materials returns a copy, so a new array is built and assigned back.
                // For example, a renderer with 3 slots gets 3 references to the same material.
                var tmp = new Material[r.materials.Length];
                for (var i = 0; i < tmp.Length; i++)
                    tmp[i] = material;
                r.materials = tmp;
            }

            _transform.SetPositionAndRotation(position, rotation);
        }

        public void SetPositionForGizmo(Vector3 pos)
        {
            _posForGizmo = pos;
        }
    }
}
