/*
 * Large shop cell that adds an icon and a row of item slots to the base fields. Set fills one slot
 * per item, hides the slots left over, and for non-craft offers attaches a hint to each shown
 * slot.
 */
using Other.UISupport;
using Survival.Views.HintStatus;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public class ModernShopBigCellView : ModernShopBaseCellView
    {
        [SerializeField] private Image _icon;
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [Inject] private DiContainer _di;

        protected override void Set(Data data)
        {
            UISupport.SetSprite(_icon, data.Icon);

            for (var i = 0; i < _slots.Length; i++)
            {
                if (i < data.Items.Count)
                {
                    // Quantity must hold at least Items.Count entries, since it is indexed by the
                    // same i.
                    _slots[i].Set(data.Items[i], data.Quantity[i], false, -1);
                    _slots[i].gameObject.SetActive(true);
                    if (!data.IsCraft)
                    {
                        // The hint sits 45 units left of the slot. The container injects the
                        // component because AddComponent creates it outside Zenject.
                        var componentHint = _slots[i].gameObject.AddComponent<HintStatusComponent>();
                        componentHint.Set(data.Items[i].Uid.Uid, _slots[i].transform, new Vector3(-45,0,0), HintStatusManager.HintDirection.Left);
                        _di.Inject(componentHint);
                    }
                }
                else
                {
                    _slots[i].gameObject.SetActive(false);
                }
            }
        }
   
    }

}
