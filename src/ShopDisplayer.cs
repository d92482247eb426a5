/*
 * Shows shop items one at a time from ShopManager's available list, with arrow navigation, the
 * player's gold and completed trials, and each item's price and trial requirement coloured by
 * whether it is met. Refresh rebuilds the whole view from the current index; Show and each arrow
 * click run it. Buying goes through ShopManager, and its OnItemBought event plays the buy
 * animation, counts the displayed gold down one unit at a time and returns to the inventory after
 * a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopDisplayer : MonoBehaviour {

    [SerializeField] private PopupBackgroundFilter m_PopupBackgroundFilter;

    [SerializeField] private GameObject m_ItemPanel;
    [SerializeField] private GameObject m_EmptyShopPanel;

    [SerializeField] private Animator m_Animator;
    [SerializeField] private Animator m_MoneyAnimator;

    [Header("BackBehaviour")]
    [SerializeField] private InventoryDisplayer m_InventoryDisplayer;

    [Header("ItemDisplay")]
    [SerializeField] private LocalizedText m_ItemName;
    [SerializeField] private LocalizedText m_ItemDescription;
    [SerializeField] private Image m_ItemIcon;

    [SerializeField] private Image m_RequiredGoldIcon;
    [SerializeField] private Text m_RequiredGoldText;

    [SerializeField] private Image m_RequiredTrialsIcon;
    [SerializeField] private Text m_RequiredTrialsText;

    /// <summary>
    /// Used for both the gold requirement and the trial requirement when they are not met.
    /// </summary>
    [SerializeField] private Color m_UnsufficientMoneyColor;

    [Header("CurrentMoney")]
    [SerializeField] private Text m_GoldAmountText;
    [SerializeField] private Text m_TrialsAmountText;

    [Header("Buttons")]
    [SerializeField] private Button m_LeftArrowButton;
    [SerializeField] private Button m_RightArrowButton;
    [SerializeField] private Button m_BuyButton;
    [SerializeField] private Button m_BackButton;

    [Header("Misc")]
    [SerializeField] private Text m_BuyText;

    int m_CurrentItemIndex;
    private ItemSO m_DisplayedItem;

    /// <summary>
    /// Captured in Start from the inspector colours, so met requirements can be restored to them.
    /// </summary>
    Color m_NormalGoldTextColor;
    Color m_NormalTrialsTextColor;

    [SerializeField] private float m_BackDelayAfterBuy = 2f;

    public void Awake()
    {
        // Subscribes in Awake, so ShopManager.instance must already exist by then.
        ShopManager.instance.OnItemBought += OnItemBought;

        // A missing link is reported, then looked up in the scene as a fallback.
        if (m_InventoryDisplayer == null)
        {
            Debug.LogError("Please Link InventoryDiplayer in ShopDisplayer");
            m_InventoryDisplayer = FindObjectOfType<InventoryDisplayer>();
        }
    }

    public void Start()
    {
        m_LeftArrowButton.onClick.AddListener(OnLeftArrowClicked);
        m_RightArrowButton.onClick.AddListener(OnRightArrowClicked);
        m_BuyButton.onClick.AddListener(OnBuyClicked);
        m_BackButton.onClick.AddListener(OnBackButtonClicked);

        m_NormalGoldTextColor = m_RequiredGoldText.color;
        m_NormalTrialsTextColor = m_RequiredTrialsText.color;
    }

    void Refresh()
    {
        DisplayMoney();

        List<ItemSO> availableItems = ShopManager.instance.AvailableItems;
        // Keeps the index valid when the list shrinks. With an empty list, Mathf.Clamp(0, 0, -1)
        // yields -1 and both arrows hide; the next refresh with items clamps back to 0.
        m_CurrentItemIndex = Mathf.Clamp(m_CurrentItemIndex, 0, availableItems.Count - 1);

        RefreshNavigationButtons();

        if(availableItems.Count == 0)
        {
            // The displayed item is cleared here, which makes Buy do nothing.
            DisplayEmptyShop();

            m_DisplayedItem = null;
            return;
        }

        DisplayItemPanel();

        m_DisplayedItem = availableItems[m_CurrentItemIndex];

        DisplayCurrentItem();

        UpdateBuyRequirements();
    }

    private void RefreshNavigationButtons()
    {
        // Arrows hide at the ends of the list, so clicks can't push the index out of range.
        m_LeftArrowButton.gameObject.SetActive(m_CurrentItemIndex > 0);
        m_RightArrowButton.gameObject.SetActive(m_CurrentItemIndex < ShopManager.instance.AvailableItems.Count - 1);
    }

    private void DisplayItemPanel()
    {
        m_ItemPanel.SetActive(true);
        m_EmptyShopPanel.SetActive(false);
    }

    private void DisplayMoney()
    {
        m_GoldAmountText.text = ShopManager.instance.GetAvailableGold().ToString();
        m_TrialsAmountText.text = DataManager.GetCompletedTrialLevelCount().ToString();
    }

    private void DisplayCurrentItem()
    {
        m_ItemName.Set(m_DisplayedItem.NameKey, string.Empty);
        m_ItemDescription.Set(m_DisplayedItem.DescriptionKey, string.Empty);
        m_ItemIcon.sprite = m_DisplayedItem.Sprite;
        m_RequiredGoldText.text = m_DisplayedItem.Price.ToString();
        m_RequiredTrialsText.text = m_DisplayedItem.TrialsRequired.ToString();
    }

    private void DisplayEmptyShop()
    {
        m_ItemPanel.SetActive(false);
        m_EmptyShopPanel.SetActive(true);
    }

    private void UpdateBuyRequirements()
    {
        // Example: 12 gold against a price of 15 disables Buy, drops the label to half alpha and
        // colours only the gold requirement.
        bool hasEnoughMoney = ShopManager.instance.GetAvailableGold() >= m_DisplayedItem.Price;
        bool hasCompleteEnoughTrial = DataManager.GetCompletedTrialLevelCount() >= m_DisplayedItem.TrialsRequired;

        // The lock colour is applied per requirement, and each met one shows in its normal colour.
        if (hasEnoughMoney && hasCompleteEnoughTrial)
        {
            m_RequiredGoldIcon.color = Color.white;
            m_RequiredGoldText.color = m_NormalGoldTextColor;
            m_RequiredTrialsIcon.color = Color.white;
            m_RequiredTrialsText.color = m_NormalTrialsTextColor;
            Color c = m_BuyText.color;
            c.a = 1f;
            m_BuyText.color = c;
            m_BuyButton.interactable = true;

        }
        else
        {
            Color c = m_BuyText.color;
            c.a = .5f;
            m_BuyText.color = c;
            m_BuyButton.interactable = false;

            if (!hasEnoughMoney)
            {
                m_RequiredGoldIcon.color = m_UnsufficientMoneyColor;
                m_RequiredGoldText.color = m_UnsufficientMoneyColor;
            }
            else
            {
                m_RequiredGoldIcon.color = Color.white;
                m_RequiredGoldText.color = m_NormalGoldTextColor;
            }

            if (!hasCompleteEnoughTrial)
            {
                m_RequiredTrialsIcon.color = m_UnsufficientMoneyColor;
                m_RequiredTrialsText.color = m_UnsufficientMoneyColor;
            }
            else
            {
                m_RequiredTrialsIcon.color = Color.white;
                m_RequiredTrialsText.color = m_NormalTrialsTextColor;
            }


        }
    }

    public void OnLeftArrowClicked()
    {
        m_CurrentItemIndex--;
        Refresh();
    }

    public void OnRightArrowClicked()
    {
        m_CurrentItemIndex++;
        Refresh();
    }

    void OnBackButtonClicked()
    {

        // Returns to the inventory and leaves the background filter up, unlike Close, which hides
        // both.
        Hide();
        m_InventoryDisplayer.Show();
    }

    public void OnBuyClicked()
    {
        // Does nothing while the empty shop is shown.
        if (m_DisplayedItem != null)
        {
            ShopManager.instance.BuyItem(m_DisplayedItem);
        }
    }

    void OnItemBought(ItemSO aShopItem)
    {
        m_Animator.SetTrigger("Buy");
        StartCoroutine(DecrementMoney(aShopItem.Price));

        // Invoked by name after m_BackDelayAfterBuy seconds, so renaming OnBackButtonClicked
        // breaks the return to the inventory.
        Invoke("OnBackButtonClicked", m_BackDelayAfterBuy);
    }

    IEnumerator DecrementMoney(int aPrice)
    {
        // Counts down from the number currently shown, so the gold text must hold a plain integer;
        // a price of 5 takes five steps 0.3 seconds apart. Only the label changes; ShopManager is
        // not read again.
        int currentGold = int.Parse(m_GoldAmountText.text);
        for (int i = 0; i < aPrice; i++)
        {
            currentGold--;
            m_GoldAmountText.text = currentGold.ToString();
            m_MoneyAnimator.SetTrigger("DecrementOneGold");
            yield return new WaitForSeconds(0.3f);
        }
    }

    public void Show()
    {
        // Refresh runs before the In trigger, so the panel opens with current data.
        Refresh();
        m_Animator.SetTrigger("In");
    }

    void Hide()
    {
        m_Animator.SetTrigger("Out");
    }

    public void Close()
    {
        m_PopupBackgroundFilter.Hide();
        Hide();
    }
}
