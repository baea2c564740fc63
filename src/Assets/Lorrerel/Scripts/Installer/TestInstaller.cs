/*
 * Declares an installer whose InstallBindings binds nothing, and a component that draws a
 * translucent red warning label across the top of the screen on every GUI pass and stays alive
 * across scene loads.
 */
namespace Installers {
    
    using UnityEngine;
    using Zenject;

    
    // ReSharper disable once InconsistentNaming
    public class TestInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
           
        }
    }

    public class TestMessage : MonoBehaviour
    {
        private const string _text = "!DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! ";

        private Rect _upRect, _downRect;
        private GUIStyle _style;
        private Vector2 _centerRight;

        private void Start()
        {
            // Integer division. A 2048-pixel-wide screen gives ratio 2, so the band height and
            // font size are 60; widths from 1024 to 2047 give ratio 1 and 30.
            var ratio = Screen.width / 1024;
            var height = 30 * ratio;
            _upRect = new Rect(0, 0, Screen.width, height);
            _downRect = new Rect(0, Screen.height - 30, Screen.width, height);
            _style = new GUIStyle();
            _style.normal.textColor = new Color(1, 0, 0, 0.3f);
            _style.fontSize = height;
            // Keeps the label across scene changes.
            DontDestroyOnLoad(this);
        }

        private void OnGUI()
        {
            GUI.Label(_upRect, _text, _style);
        }
    }
}
