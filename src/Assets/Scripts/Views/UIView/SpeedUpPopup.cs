/*
 * A sliding popup that offers to speed something up by watching a video or spending dublons, and
 * shows the dublon cost and a description.
 */
using System;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

public class SpeedUpPopup : SlidingWindowPrefab
{
    [SerializeField] private Text _video;
    [SerializeField] private Text _cost;
    [SerializeField] private Text _description;
    [SerializeField] private UISimpleButton _videoButton;
    [SerializeField] private UISimpleButton _dublonsButton;
    [SerializeField] private UISimpleButton _closeButton;

    public void Listen(Action onVideo, Action onDublons, Action onClose)
    {
        _videoButton.Listen(onVideo);
        _dublonsButton.Listen(onDublons);
        _closeButton.Listen(onClose);
        // onClose fires from the close button and from the window's own close path.
        ListenClose(onClose);
    }

    public override void Unlisten()
    {
        _videoButton.Unlisten();
        _dublonsButton.Unlisten();
        _closeButton.Unlisten();
    }

    public void Set(string videoSpeedUp, int dublonsCost, string description)
    {
        _video.text = videoSpeedUp;
        // The cost appears as a plain integer, for example "25".
        _cost.text = dublonsCost.ToString();
        _description.text = description;
    }

    public void ShowVideoButton(bool show)
    {
        // Hiding the button object also stops the video option from being clicked.
        _videoButton.gameObject.SetActive(show);
    }
}
