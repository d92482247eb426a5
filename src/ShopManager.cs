using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The trinket shop: sells the catalogue's items not owned yet, for gold (gold medals owned less
/// the gold spent) once enough trials are completed.
/// </summary>
public class ShopManager : Singleton<ShopManager>
{
    [SerializeField] private TemplateIndexer m_TemplateIndexer;

    private List<ItemSO> m_AvailableItems;

    public event Action<ItemSO> OnItemBought;

    public List<ItemSO> AvailableItems
    {
        get
        {
            if (m_AvailableItems == null)
            {
                List<string> owned = DataManager.GetOwnedItemIds();
                m_AvailableItems = m_TemplateIndexer.items.FindAll(i => !owned.Contains(i.Id));
            }
            return m_AvailableItems;
        }
    }

    public int GetAvailableGold()
    {
        return DataManager.GetMedalsCount()[2] - DataManager.GetSpentGold();
    }

    public int GetBuyableAmount()
    {
        return AvailableItems.FindAll(CanBuy).Count;
    }

    private bool CanBuy(ItemSO aItem)
    {
        return AvailableItems.Contains(aItem)
            && GetAvailableGold() >= aItem.Price
            && DataManager.GetCompletedTrialLevelCount() >= aItem.TrialsRequired;
    }

    /// <summary>
    /// Refused, changing nothing, when the item lacks gold or trials or is not for sale.
    /// </summary>
    public void BuyItem(ItemSO aItem)
    {
        if (!CanBuy(aItem))
        {
            return;
        }

        // The inventory first, so a first use restores it from the save before this item joins.
        InventoryManager.instance.AddItem(aItem);
        DataManager.AddOwnedItem(aItem.Id, aItem.Price);
        m_AvailableItems.Remove(aItem);
        DataManager.Save();

        if (OnItemBought != null)
        {
            OnItemBought(aItem);
        }
    }
}
