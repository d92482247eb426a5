/*
 * Holds the owned items and the equipped one in memory, rebuilding both from DataManager's saved
 * ids on the first read of Items or EquippedItem. Equip and UnequipCurrentItem write the equipped
 * id back, save at once, then raise their event. Equip always unequips first, so switching items
 * fires OnItemUnequipped for the old item before OnItemEquipped for the new one.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The owned trinkets and the equipped one, restored from the save by Id through TemplateManager
/// on first use.
/// </summary>
public class InventoryManager : Singleton<InventoryManager>
{
    private List<Item> m_Items;
    private Item m_EquippedItem;

    public event Action<Item> OnItemEquipped;
    public event Action<Item> OnItemUnequipped;

    public List<Item> Items
    {
        get
        {
            Restore();
            return m_Items;
        }
    }

    public Item EquippedItem
    {
        get
        {
            Restore();
            return m_EquippedItem;
        }
    }

    private void Restore()
    {
        // A non-null m_Items marks the restore as done, so it runs once; ids whose template is not
        // found are dropped, and if the equipped id is owned twice the later item wins.
        if (m_Items != null)
        {
            return;
        }

        m_Items = new List<Item>();
        foreach (string id in DataManager.GetOwnedItemIds())
        {
            ItemSO template = TemplateManager.instance.FindItem(id);
            if (template != null)
            {
                Item item = new Item(template);
                m_Items.Add(item);
                if (id == DataManager.GetEquippedItemId())
                {
                    m_EquippedItem = item;
                }
            }
        }
    }

    public void AddItem(ItemSO aTemplate)
    {
        // Reads Items so the saved list is restored before adding; this method writes nothing to
        // DataManager.
        Items.Add(new Item(aTemplate));
    }

    public void Equip(Item aItem)
    {
        UnequipCurrentItem();

        m_EquippedItem = aItem;
        DataManager.SetEquippedItemId(aItem.Template.Id);
        DataManager.Save();

        if (OnItemEquipped != null)
        {
            OnItemEquipped(aItem);
        }
    }

    public void UnequipCurrentItem()
    {
        Item item = EquippedItem;
        if (item == null)
        {
            return;
        }

        m_EquippedItem = null;
        DataManager.SetEquippedItemId(null);
        DataManager.Save();

        if (OnItemUnequipped != null)
        {
            OnItemUnequipped(item);
        }
    }
}
