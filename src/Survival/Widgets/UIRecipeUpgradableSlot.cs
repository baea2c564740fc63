/*
 * Extends the recipe slot with lock, premium and flash markers, an animator trigger, and the item
 * the recipe stands for, which callers read back with GetItem.
 */
using Things.Models;
using UnityEngine;

namespace Survival.Widgets
{
    public class UIRecipeUpgradableSlot : UIRecipeSlot
    {
        [SerializeField] private GameObject _lock;
        [SerializeField] private GameObject _premium;
        [SerializeField] private GameObject _flash;
        [SerializeField] private Animator _animator;
        [SerializeField] protected CanvasGroup _alpha;

        private Item _item;

        // A recipe above the station's level, or a premium one without premium, shows locked.
        public void Set(string name, string icon, bool opened, bool premium, bool isPremium, Item item)
        {
            Set(name, icon);
            _item = item;
            // Locked when not opened, or when premium while isPremium is false: opened true,
            // premium true and isPremium false shows the lock but keeps full alpha.
            _lock.SetActive(!opened || premium && !isPremium);
            _premium.SetActive(premium);
            _alpha.alpha = opened ? 1f : 0.5f;
        }

        public void Flash(bool flash)
        {
            _flash.SetActive(flash);
        }

        public void ShowText(int trigger)
        {
            _animator.SetTrigger(trigger);
        }

        public Item GetItem()
        {
            return _item;
        }
    }
}
