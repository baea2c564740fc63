/*
 * Exit popup for the map, which hides itself directly instead of firing a back signal; its confirm
 * path hides first and then asks the view to quit.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Views.UIView;
using Object = UnityEngine.Object;

namespace Survival.Windows
{
    public class ExitFromGameManagerForMap : AbstractWindowManager,
                                        IPopUp
    {
        private readonly UIExitFromGameView _view;

        public ExitFromGameManagerForMap(UIExitFromGameView view)
            : base(view)
        {
            _view          = view;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose, OnBack);
        }

        private void OnClose()
        {
            Hide();
        }

        private void OnBack()
        {
            Hide();
            _view.QuitGame();
        }
    }
}
