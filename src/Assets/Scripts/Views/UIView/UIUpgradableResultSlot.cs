/*
 * A result slot showing an item's icon and a count, and keeping the item for GetItem.
 */
using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradableResultSlot : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Text _count;

    private Item _item;

    public void Set(Item item, int count = 0, bool multiply = false, int current = -1)
    {
        _item = item;
        // A null item passes a null sprite name instead of reading Icon.
        _icon.SetSprite(item == null ? null : item.Icon);
        // current takes priority: 3 with count 5 gives "3/5". Otherwise a count of 5 gives "x5"
        // when multiply is set and "5" when it is not, and a count of 0 or less gives blank text.
        _count.text = current >= 0 ? current + "/" + count
            : count > 0 ? (multiply ? "x" : string.Empty) + count
            : string.Empty;
    }

    public Item GetItem()
    {
        return _item;
    }
}
