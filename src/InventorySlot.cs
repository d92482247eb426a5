/*
 * One inventory cell that shows an item's icon and localized description, with a selection
 * highlight and Idle and Pulse animations. A click on an unselected slot that holds an item
 * selects it and notifies OnSelected, and the owner calls SetSelected(false) on the previous slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour
{
    [SerializeField] private Image m_SelectedFilter;

    [SerializeField] private Image m_ItemIcon;
    [SerializeField] private LocalizedText m_ItemDescription;

    [SerializeField] private Button m_SelectButton;

    [SerializeField] private Animator m_Animator;

    private Item m_Item;
    public Item Item => m_Item;

    private bool m_Selected;

    public Action<InventorySlot> OnSelected;

    private void Awake()
    {
        m_SelectButton.onClick.AddListener(OnSelectButtonClicked);
    }

    public void SetItem(Item aItem)
    {
        m_Item = aItem;
        // A null item empties the slot and also clears its selection, so an empty cell is not
        // highlighted.
        if (aItem == null)
        {
            m_ItemIcon.gameObject.SetActive(false);
            SetSelected(false);
            m_ItemDescription.Set(string.Empty);
        }
        else
        {
            m_ItemIcon.gameObject.SetActive(true);
            m_ItemIcon.sprite = aItem.Sprite;
            m_ItemDescription.Set(m_Item.DescriptionKey);
        }
    }

    public void SetSelected(bool aSelected)
    {
        m_Selected = aSelected;
        // The highlight and pulse apply only when an item is present; an empty slot shows no
        // filter and plays Idle even when aSelected is true, though m_Selected still records the
        // value.
        if (m_Item != null)
        {
            m_SelectedFilter.gameObject.SetActive(aSelected);

            if (m_Selected)
            {
                PlayPulseAnim();
                return;
            }
        }
        else
            m_SelectedFilter.gameObject.SetActive(false);

        PlayIdleAnim();
    }


    private void OnSelectButtonClicked()
    {
        // Clicks on a slot that is already selected or empty are ignored. OnSelected is invoked
        // directly, so a listener must be attached before the first click.
        if (!m_Selected && m_Item != null)
        {
            SetSelected(true);
            OnSelected.Invoke(this);
        }
    }

    private void PlayIdleAnim()
    {
        m_Animator.SetTrigger("Idle");
    }

    private void PlayPulseAnim()
    {
        m_Animator.SetTrigger("Pulse");
    }

    private void OnDestroy()
    {
        m_SelectButton.onClick.RemoveListener(OnSelectButtonClicked);
    }
}
