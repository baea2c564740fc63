/*
 * Shows a reward splash: an item image and title, up to one sub-message row per entry, and then
 * the "Show" animation trigger after a delay. IsAnimate reports whether the layer 0 clip now
 * playing is "SplashReward".
 */
using System;
using Acme.Helpers;
using DG.Tweening;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.PrimitiveView
{
  public class SplashView : MonoBehaviour
  {
    [Header( "----- Item Grand -----" )]
    [SerializeField]
    private Animator _animItem;

    [SerializeField]
    private Image _itemImage;

    [SerializeField]
    private Text _itemTitle;

    [SerializeField]
    private Text _itemDescription;

    [SerializeField]
    private SubMessage[] _messages;

    /// <summary>
    /// Any exception from the animator query is logged and reported as false.
    /// </summary>
    public bool IsAnimate()
    {
      try
      {
        var clips = _animItem.GetCurrentAnimatorClipInfo( 0 );
        return clips.Length > 0 && clips[0].clip.name == "SplashReward";
      }
      catch ( Exception e )
      {
        Debug.LogError( $"Странно, но не найдено анимации в splash view {e.Message}" );
        return false;
      }
    }

    /// <summary>
    /// A null icon or an empty name keeps whatever the splash showed before.
    /// </summary>
    public void ShowItemGet( Survival01.ItemAdd item)
    {
      if( item.Icon != null)
        _itemImage.sprite = item.Icon;

      if ( !string.IsNullOrEmpty( item.Name ) )
        _itemTitle.text = item.Name;

      if ( item.Subs == null || item.Subs.Length == 0 )
        {
          DisableAllSubs();
        }
      else
        {
          // Row i shows Subs[i]. Rows beyond the sub count are hidden, and subs beyond the row
          // count are not shown. With 3 rows and 2 subs, rows 0–1 are filled and row 2 is
          // deactivated.
          int i = 0;
          foreach ( SubMessage sub in _messages )
            {
              if ( i + 1 > item.Subs.Length )
                {
                  if ( sub != null )
                    sub.Deactivate();
                }
              else if( sub != null)
                {
                  sub.Activate();
                  sub.Set( item.Subs[i].Icon, item.Subs[i].Text, item.Subs[i].Background );
                }

              ++i;
            }
        }

      // If a LevelUp object is active and animating, the trigger waits 6 seconds; otherwise it
      // waits 0.5 seconds.
      var levelUp = FindObjectOfType<global::Other.LevelUp>();
      var delay = levelUp != null 
            && levelUp.gameObject.activeInHierarchy
            && levelUp.gameObject.activeSelf
            && levelUp.IsAnimate() ? 6 : 0.5f;

      DOVirtual.DelayedCall( delay, () => _animItem.SetTrigger( "Show" ) );
    }

    private void DisableAllSubs()
    {
      foreach ( SubMessage sub in _messages )
        {
          sub.Deactivate();
        }
    }
  }
}
