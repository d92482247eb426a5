/*
 * Inventory popup. Start builds a fixed number of slots under a layout group, and Show fills them
 * from InventoryManager's items before playing the open animation. Slots report clicks through
 * their OnSelected action, and this class unhighlights the previously selected slot. The equip
 * button equips the selected slot's item and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InventoryDisplayer : MonoBehaviour
{
    [SerializeField] private PopupBackgroundFilter m_PopupBackgroundFilter;

    [SerializeField] private LayoutGroup m_LayoutGroup;
    [SerializeField] private InventorySlot m_InventorySlotPrefab;
    [SerializeField] private int         m_NbSlots;

    [SerializeField] private Button m_EquipButton;
    [SerializeField] private Button m_UnequipButton;

    [SerializeField] private Animator m_Animator;

    private List<InventorySlot> m_InventorySlots = new List<InventorySlot>();
    private InventorySlot       m_SelectedSlot;

    private void Awake()
    {
        m_EquipButton.onClick.AddListener(OnEquipButtonClicked);
        m_UnequipButton.onClick.AddListener(OnUnequipButtonClicked);
    }

    private void Start()
    {
        // Slots are created only once, so m_NbSlots caps how many items can ever be shown.
        for (int i = 0; i < m_NbSlots; ++i)
        {
            InventorySlot slot = Instantiate(m_InventorySlotPrefab, m_LayoutGroup.transform, false);
            slot.transform.localScale = Vector3.one;
            slot.OnSelected += OnSlotSelected;
            m_InventorySlots.Add(slot);
        }

        m_UnequipButton.gameObject.SetActive(false);
    }

    private void Refresh()
    {
        // Every slot is cleared first so that slots past the end of the item list show empty; with
        // 6 slots and 4 items, slots 4 and 5 stay empty, and with 10 items only the first 6
        // appear.
        for (int i = 0; i < m_InventorySlots.Count; ++i)
        {
            m_InventorySlots[i].SetItem(null);
        }

        List<Item> inventoryItems = InventoryManager.instance.Items;

        for (int i = 0, count = Mathf.Min(m_InventorySlots.Count, inventoryItems.Count); i < count; ++i)
        {
            m_InventorySlots[i].SetItem(inventoryItems[i]);
        }
    }

    public void Show()
    {
        Refresh();
        m_PopupBackgroundFilter.Show();
        m_Animator.SetTrigger("In");
    }

    private void Hide()
    {
        m_SelectedSlot = null;
        m_Animator.SetTrigger("Out");
    }

    public void Close()
    {
        Hide();
        m_PopupBackgroundFilter.Hide();
    }

    /// <summary>
    /// Plays only the popup's Out animation and leaves the background filter shown, unlike Close.
    /// </summary>
    public void OnGoToShopClicked()
    {
        Hide();
    }

    private void OnSlotSelected(InventorySlot aSlot)
    {
        // The clicked slot has already marked itself selected, so only the previous slot needs
        // unhighlighting.
        if (m_SelectedSlot != null)
            m_SelectedSlot.SetSelected(false);
        m_SelectedSlot = aSlot;
    }


    private void OnEquipButtonClicked()
    {
        // Does nothing, and keeps the popup open, when no slot is selected or the selected slot is
        // empty.
        if (m_SelectedSlot != null && m_SelectedSlot.Item != null)
        {
            InventoryManager.instance.Equip(m_SelectedSlot.Item);
            Close();
        }
    }


    private void OnUnequipButtonClicked()
    {
        InventoryManager.instance.UnequipCurrentItem();
    }

    private void OnDestroy()
    {
        m_EquipButton.onClick.RemoveListener(OnEquipButtonClicked);
        m_UnequipButton.onClick.RemoveListener(OnUnequipButtonClicked);
    }
}
