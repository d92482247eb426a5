/*
 * Shows the equipped item's icon and a badge with the number of shop items that can be bought,
 * kept current by events from InventoryManager and ShopManager. Start subscribes to the equip,
 * unequip and purchase events, then syncs with the present state, because events raised before it
 * subscribed are not received.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquippedTrinketPanel : MonoBehaviour
{
    [SerializeField] private InventoryDisplayer m_InventoryDisplayer;
    [SerializeField] private Image m_ItemIcon;

    [SerializeField] private Image m_Pastille;
    [SerializeField] private Text m_BuyableAmount;

    private void Start()
    {
        InventoryManager.instance.OnItemEquipped += OnItemEquipped;
        InventoryManager.instance.OnItemUnequipped += OnItemUnequipped;
        ShopManager.instance.OnItemBought += OnItemBought;

        // Replays the equip handler for an item that was equipped before this panel subscribed, so
        // the icon matches the current state.
        if (InventoryManager.instance.EquippedItem != null)
        {
            OnItemEquipped(InventoryManager.instance.EquippedItem);
        }

        RefreshPastille();
    }

    private void OnItemBought(ItemSO aItemSO)
    {
        RefreshPastille();
    }

    public void RefreshPastille()
    {
        int buyableAmount = ShopManager.instance.GetBuyableAmount();
        
        // A count of zero or less hides the badge, and the text is only rewritten while the badge
        // is shown.
        if (buyableAmount > 0)
        {
            m_Pastille.gameObject.SetActive(true);
            m_BuyableAmount.text = buyableAmount.ToString();
        }
        else
        {
            m_Pastille.gameObject.SetActive(false);
        }
    }

    private void OnItemEquipped(Item aItem)
    {
        m_ItemIcon.gameObject.SetActive(true);
        m_ItemIcon.sprite = aItem.Sprite;
    }

    private void OnItemUnequipped(Item aItem)
    {
        m_ItemIcon.gameObject.SetActive(false);
        m_ItemIcon.sprite = null;
    }

    public void OpenInventory()
    {
        m_InventoryDisplayer.Show();
    }
}
