/*
 * Splash that survives scene loads. Show moves it under the scene's HUD controller, or else under
 * a found Canvas, puts it last among its siblings so it draws on top, and activates it. Hide
 * deactivates it and parks it under the Zenject ProjectContext. Regaining application focus while
 * it is shown hides it.
 */
using Acme.Gui;
using UnityEngine;
using Zenject;

namespace DefaultNamespace
{
    public class AdvertiseSplash : MonoBehaviour
    {
        private bool _show;

        private void Start()
        {
            DontDestroyOnLoad(this);
        }

        public void Show()
        {
            SetParent();
            
            gameObject.SetActive(true);
            _show = true;
            
            Debug.Log("************* SHOW SPLASH ***************");
        }

        private void SetParent()
        {
            var parent = transform;

            var currentScene = FindObjectOfType<UIHudController>();
            if (currentScene == null)
            {
                var canvas = FindObjectOfType<Canvas>();
                if (canvas != null)
                {
                    parent = canvas.transform;
                }
            }
            else
            {
                parent = currentScene.transform;
            }
            
            transform.parent = parent;
            transform.SetAsLastSibling();
            // Reset after reparenting, so the splash keeps unit scale and sits at the parent's
            // origin whatever the new parent's transform.
            transform.localScale = new Vector3(1, 1, 1);
            transform.localPosition = Vector3.zero;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _show = false;
            
            var project = FindObjectOfType<ProjectContext>();
            if (project != null)
            {
                transform.parent = project.transform;
            }
            
            Debug.Log("************* HIDE SPLASH ***************");
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus && _show)
            {
                Hide();
            }
        }
    }
}
