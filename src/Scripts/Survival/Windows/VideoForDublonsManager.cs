/*
 * Reuses the items purchase popup manager unchanged, with the video-for-dublons view and back
 * signal.
 */
using Survival.Views.UIView;
using Acme.Gui.Signals;

namespace Survival.Windows
{
    public class VideoForDublonsManager : ItemsPurchasePopupManager
    {
        public VideoForDublonsManager(UIVideoForDublons view, OnBack onBack) : base(view, onBack)
        {
        }
    }
}
