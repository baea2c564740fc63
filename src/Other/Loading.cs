/*
 * Shows a loading overlay on the current HUD canvas while LevelManager loads a scene, and hides it
 * once the loading coroutine resumes. Run places and shows the overlay, and Stop hides it. If the
 * app resumes from pause with the overlay visible, the overlay is hidden twelve seconds later
 * regardless of load progress.
 */
using System.Collections;
using Acme.Gui;
using LoadLevelManager;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Other
{
    public class Loading : MonoBehaviour
    {
        [Inject] private LevelManager _levelManager;
        
        public void LoadScene(string name) {
            Run();
            StartCoroutine(LoadLevel(name));
        }

        /// <summary>
        /// Yields the value returned by LoadAsyncScene, then hides the overlay.
        /// </summary>
        private IEnumerator LoadLevel(string name)
        {
            var async = _levelManager.LoadAsyncScene(name);
            // the scene whose canvas shows it unloads: back under the ProjectContext, as AdvertiseSplash.Hide does
            var project = FindObjectOfType<ProjectContext>();
            if (project != null) transform.SetParent(project.transform);
            yield return async;

            Stop();
        }

        public void Run()
        {
            SetCurrentCanvas();

            transform.localScale = new Vector3(1, 1, 1);
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(true);
        }

        public void Stop()
        {
            // Unity's overloaded null check is true for a destroyed component, so hiding is
            // skipped once the object no longer exists.
            if (this != null && gameObject != null) gameObject.SetActive(false);
        }

        /// <summary>
        /// Prefers the UIHudController when a HudPanelView also exists, else the UIHudInterface. If
        /// neither is found, the parent is unchanged. It always ends as last sibling so it draws
        /// above the HUD.
        /// </summary>
        private void SetCurrentCanvas()
        {
            var parent = FindObjectOfType<UIHudInterface>();
            var parentHud = FindObjectOfType<UIHudController>();
            var hud = FindObjectOfType<HudPanelView>();
            if (parentHud && hud)
            {
                transform.SetParent(parentHud.transform);
            }
            else if (parent)
            {
                transform.SetParent(parent.transform);
            }

            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Each resume while the overlay is visible starts another twelve-second timer.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            Debug.Log("********************* APP PAUSE = " + pauseStatus);
            if (!pauseStatus && gameObject.activeInHierarchy && gameObject.activeSelf)
            {
                StartCoroutine(OnStop());
            }
        }

        IEnumerator OnStop()
        {
            yield return new WaitForSeconds(12);
            Stop();
        }
    }
}
