/*
 * Switches an island slot between a lightweight sprite and the full island prefab. Initial adds an
 * IslandSprite to the Image object and shows it. IslandOn loads the IslandPoints prefab from the
 * stored path, instantiates it as a child, injects it and hides the sprite. ImageOn shows the
 * sprite, destroys the loaded island and unloads its resource. Initial must run first, because the
 * other methods use the path and the sprite it sets.
 */
using Survival.Islands.Data;
using UnityEngine;
using Zenject;

namespace Survival.Islands.View
{
    public class IslandView : MonoBehaviour
    {
        // Included
        [Inject]
        private readonly DiContainer _diContainer;

        // UI
        private IslandSprite _image;
        public GameObject Image;

        // Island
        private IslandPoints _island;

        // Data
        private string _islandPath;
        public IslandPoints Island => _island;

        public void Initial(string islandPath)
        {
            _islandPath = islandPath;
            _image = Image.gameObject.AddComponent<IslandSprite>();
            ImageOn();
        }

        public void SpriteOn(bool sprite)
        {
            if (sprite) ImageOn();
            else IslandOn();
        }

        public void ImageOn()
        {
            if (_image == null) return;

            _image.gameObject.SetActive(true);

            if(_island == null) return;

            _island.gameObject.SetActive(false);
            // Deactivated first because Destroy only takes effect at the end of the frame.
            Destroy(_island.gameObject);
            _island = null;

            ResourceManager.ResourceLoader.Unload(_islandPath);
        }

        public void IslandOn()
        {
            // Already loaded: a repeat call does nothing, so a second copy is never created.
            if (_island != null) return;

            IslandPoints ip = ResourceManager.ResourceLoader.Get<IslandPoints>(_islandPath);

            if (ip == null)
            {
                Debug.LogErrorFormat("IslandOn| Can't load island from {0}", _islandPath);
                return;
            }

            _island = Instantiate(ip, transform);

            // The instance was created by Instantiate rather than by Zenject, so its injected
            // fields are filled here before it is activated.
            _diContainer.InjectGameObject(_island.gameObject);

            _island.gameObject.SetActive(true);

            if(_image==null) return;

            _image.gameObject.SetActive(false);
        }
    }
}
