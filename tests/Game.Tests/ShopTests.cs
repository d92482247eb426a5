/*
 * Drives the menu's shop, inventory, equipped-trinket panel and shop unlock through a stubbed
 * engine world, using reflection to read private serialized fields and to fill the links a scene
 * would hold. Each test first seeds DataManager with gold medals, owned items or an equipped id.
 * It then builds the world with BuildShop, adding BuildLevelManager when the victory flow is
 * needed, and steps once so Start runs. After that it clicks buttons or calls the managers and
 * asserts on texts, colors, animator triggers and saved data. The shared fields items, shop,
 * inventory and panel are written by the test and by BuildShop, so items must be set before
 * Engine.Build runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MainMenu;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// Public and private instance fields; both Get and Link search with these flags.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Handed to the shop as its lacking-money color, so assertions can tell a lacking requirement
    /// from a met one, which shows white.
    /// </summary>
    static readonly Color Lacking = new Color(1f, 0f, 0f, 1f);
    ItemSO[] items;
    ShopDisplayer shop;
    InventoryDisplayer inventory;
    EquippedTrinketPanel panel;

    /// <summary>
    /// The RectTransform is added before T so every component lands on a UI object, and parenting
    /// with worldPositionStays false keeps the child's local layout.
    /// </summary>
    static T Make<T>(string name, Component parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // Sets the links given, then gives each empty engine link its own child object.
    static T Link<T>(T c, params object[] links) where T : Component
    {
        // The links alternate field name and value, so they come in pairs. They are set before the
        // fill below, which then skips them because they are no longer null.
        for (int i = 0; i < links.Length; i += 2) SetField(c, (string)links[i], links[i + 1]);
        // Walks from the runtime type up to MonoBehaviour, and DeclaredOnly visits each field
        // once, at the class that declares it.
        for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                // Only fields Unity would serialize are filled, meaning public ones or ones marked
                // SerializeField, and only while still null. Game-script and list fields stay null
                // unless passed as links.
                if (f.GetValue(c) != null || !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                // A GameObject link gets a child named after the field, and an AnimationClip gets
                // a bare clip. Concrete UnityEngine components and LocalizedText get a child
                // carrying that component.
                if (ft == typeof(GameObject)) f.SetValue(c, Make<RectTransform>(f.Name, c).gameObject);
                else if (ft == typeof(AnimationClip)) f.SetValue(c, new AnimationClip());
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && (ft.Namespace ?? "").StartsWith("UnityEngine") || ft == typeof(LocalizedText))
                    f.SetValue(c, Make<RectTransform>(f.Name, c).gameObject.AddComponent(ft));
            }
        return c;
    }

    /// <summary>
    /// Type.GetField with these flags finds private fields only where the object's own type
    /// declares them; public fields are found on base types too.
    /// </summary>
    static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Fields).GetValue(o); }
    /// <summary>
    /// Reads what the Text beside a LocalizedText field actually shows, which the tests compare
    /// with Localization.Get for the same key.
    /// </summary>
    static string Shown(object o, string field) { return Get<LocalizedText>(o, field).GetComponent<Text>().text; }
    /// <summary>
    /// Reads the named bool or trigger on the component's m_Animator, so a set trigger reads true.
    /// </summary>
    static bool Fired(object o, string trigger) { return Get<Animator>(o, "m_Animator").GetBool(trigger); }
    /// <summary>
    /// Clicks through the button's pointer handler with no event data, which fires its onClick
    /// listeners.
    /// </summary>
    static void Click(Button b) { b.OnPointerClick(null); }
    GameObject Pastille { get { return Get<Image>(panel, "m_Pastille").gameObject; } }

    /// <summary>
    /// For example, Item(3, 5, 1) gives id item_3, keys item_3_name and item_3_desc, a price of 5
    /// and one trial required.
    /// </summary>
    static ItemSO Item(int n, int price, int trials)
    {
        var item = ScriptableObject.CreateInstance<ItemSO>();
        item.Id = "item_" + n; item.NameKey = item.Id + "_name"; item.DescriptionKey = item.Id + "_desc";
        item.Sprite = new Sprite(); item.Price = price; item.TrialsRequired = trials;
        return item;
    }

    /// <summary>
    /// Marks levels 51 through 50+count with medal 3. The tests count each of these as one gold, so
    /// Gold(3) starts the shop at 3 gold.
    /// </summary>
    static void Gold(int count)
    {
        for (int i = 1; i <= count; i++) DataManager.GetLevelData(50 + i).Medal = 3;
    }

    /// <summary>
    /// Owns item_1 and item_2, one of each, before the world is built.
    /// </summary>
    static void Own()
    {
        DataManager.AddOwnedItem("item_1", 1);
        DataManager.AddOwnedItem("item_2", 1);
    }

    // The menu's shop: catalogue, managers, popups and the trinket panel.
    void BuildShop()
    {
        // One catalogue is shared by TemplateManager and ShopManager, so both see the same items
        // in the same order.
        var catalogue = ScriptableObject.CreateInstance<TemplateIndexer>();
        catalogue.items.AddRange(items);
        Link(Make<TemplateManager>("templates"), "m_TemplateIndexer", catalogue);
        Link(Make<ShopManager>("shopManager"), "m_TemplateIndexer", catalogue);
        Make<InventoryManager>("inventoryManager");
        var filter = Link(Make<PopupBackgroundFilter>("filter"));
        // The slot prefab sits under an inactive parent so it never runs as a live slot; the
        // inventory clones it into its 3 slots.
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        var slot = Link(Make<InventorySlot>("slot"));
        slot.transform.SetParent(prefabs.transform, false);
        inventory = Link(Make<InventoryDisplayer>("inventory"), "m_PopupBackgroundFilter", filter, "m_InventorySlotPrefab", slot, "m_NbSlots", 3);
        // The layout group is set after Link, as a HorizontalLayoutGroup child of the inventory
        // object.
        SetField(inventory, "m_LayoutGroup", Make<HorizontalLayoutGroup>("slots", inventory));
        // The shop and the inventory share one popup filter, and the shop hands bought items to
        // this inventory.
        shop = Link(Make<ShopDisplayer>("shop"), "m_PopupBackgroundFilter", filter, "m_InventoryDisplayer", inventory, "m_UnsufficientMoneyColor", Lacking);
        // The panel opens the same inventory. BuildLevelManager reads panel, so BuildShop must run
        // first.
        panel = Link(Make<EquippedTrinketPanel>("trinketPanel"), "m_InventoryDisplayer", inventory);
    }

    // The menu's LevelManager, levels 0..2 and its victory flow's panels.
    LevelManager BuildLevelManager()
    {
        // Three menu levels with every star time at 60 s, each carrying an Animator and a medalPop
        // child animator.
        var lm = Link(Make<LevelManager>("levelManager"));
        lm.levels = Enumerable.Range(0, 3).Select(i =>
        {
            var l = Link(Make<Level>("level" + i));
            l.levelId = i; l.sceneName = "Level" + i; l.timeOneStar = l.timeTwoStar = l.timeThreeStar = 60f;
            l.gameObject.AddComponent<Animator>();
            Make<Animator>("medalPop", l);
            return l;
        }).ToList();
        lm.trialLevels = new List<Level>();
        // The transition screen gets a single screen object.
        lm.transitionScreen = Link(Make<TransitionScreen>("transition"), "screens", new List<GameObject> { new GameObject("screen") });
        lm.levelVictory = Link(Make<LevelVictoryPanel>("victory"));
        // The victory panel starts hidden, and its continue button is wired to OnContinueVictory
        // as the scene wires it.
        lm.levelVictory.gameObject.SetActive(false);
        lm.levelVictory.continueButton.onClick.AddListener(lm.OnContinueVictory);
        SetField(lm, "m_NotificationPanel", Link(Make<NotificationPanel>("notification")));
        lm.gameOverPanel = Link(Make<GameOverPanel>("gameOver"));
        lm.levelPanel = Make<LevelPanel>("levelPanel");
        // The gold medal display is linked back to this LevelManager.
        lm.goldMedalDiplay = Link(Make<MedalCountDisplay>("goldCount"), "levelManager", lm);
        lm.equippedTrinketPanel = panel;
        return lm;
    }

    [Fact]
    public void ShopPagesThroughItemsRefusesWhatIsLackingAndBuys()
    {
        // item_1 costs 1 and needs no trial, item_2 costs 1 and needs one trial, and item_3 costs
        // 5 and needs one trial. Gold(3) gives 3 gold and 0 trials.
        items = new[] { Item(1, 1, 0), Item(2, 1, 1), Item(3, 5, 1) };
        Gold(3);
        Engine.Build(BuildShop);
        Engine.Step();
        ItemSO bought = null;
        // Records the item the manager reports as bought; it stays null while purchases are
        // refused.
        ShopManager.instance.OnItemBought += i => bought = i;
        Button buy = Get<Button>(shop, "m_BuyButton"), left = Get<Button>(shop, "m_LeftArrowButton"), right = Get<Button>(shop, "m_RightArrowButton");

        shop.Show();
        Assert.Equal(Localization.Get("item_1_name", null), Shown(shop, "m_ItemName"));
        Assert.Equal(Localization.Get("item_1_desc", null), Shown(shop, "m_ItemDescription"));
        Assert.Same(items[0].Sprite, Get<Image>(shop, "m_ItemIcon").sprite);
        // The header shows owned gold then trials: 3 and 0.
        Assert.Equal("3 0", Get<Text>(shop, "m_GoldAmountText").text + " " + Get<Text>(shop, "m_TrialsAmountText").text);
        // The first page has no left arrow.
        Assert.False(left.gameObject.activeSelf);

        // Page 2 shows item_2, which needs 1 trial while 0 are held, so the trials text turns
        // Lacking and buying raises no event.
        Click(right);
        Assert.Equal("1", Get<Text>(shop, "m_RequiredTrialsText").text);
        Assert.Equal(Lacking, Get<Text>(shop, "m_RequiredTrialsText").color);
        Click(buy);
        Assert.Null(bought);

        // Page 3 shows item_3, priced 5 against 3 gold, so the gold icon turns Lacking; as the
        // last page it hides the right arrow.
        Click(right);
        Assert.Equal("5", Get<Text>(shop, "m_RequiredGoldText").text);
        Assert.Equal(Lacking, Get<Image>(shop, "m_RequiredGoldIcon").color);
        Assert.False(right.gameObject.activeSelf);

        Click(left); // back to lacking only trials: the gold shows as met
        Assert.Equal(Color.white, Get<Image>(shop, "m_RequiredGoldIcon").color);
        // Back on item_1, everything is met: 3 − 1 leaves 2 gold, item_1 leaves AvailableItems, it
        // is saved as owned and the Buy trigger fires.
        Click(left);
        Click(buy);
        Assert.Same(items[0], bought);
        Assert.Equal(2, ShopManager.instance.GetAvailableGold());
        Assert.Equal(new[] { items[1], items[2] }, ShopManager.instance.AvailableItems);
        Assert.Equal(new[] { "item_1" }, DataManager.GetOwnedItemIds());
        Assert.True(Fired(shop, "Buy"));

        // After 2.1 s the header shows the new gold and the inventory popup opens with item_1 in
        // the first of its three slots.
        Engine.StepSeconds(2.1f);
        Assert.Equal("2", Get<Text>(shop, "m_GoldAmountText").text);
        Assert.True(Fired(inventory, "In"));
        var slots = Get<List<InventorySlot>>(inventory, "m_InventorySlots");
        Assert.Equal(new[] { items[0], null, null }, slots.Select(x => x.Item?.Template));
    }

    [Fact]
    public void InventoryListsOwnedItemsEquipsTheSelectedOneAndUnequips()
    {
        // Both items are owned from the start, so the inventory lists them in catalogue order.
        items = new[] { Item(1, 1, 0), Item(2, 1, 0) };
        Own();
        Engine.Build(BuildShop);
        Engine.Step();
        var events = new List<string>();
        var manager = InventoryManager.instance;
        // Records equip and unequip events in order, so the swaps can be checked.
        manager.OnItemEquipped += i => events.Add("on " + i.Template.Id);
        manager.OnItemUnequipped += i => events.Add("off " + i.Template.Id);
        var slots = Get<List<InventorySlot>>(inventory, "m_InventorySlots");
        var equip = Get<Button>(inventory, "m_EquipButton");
        var icon = Get<Image>(panel, "m_ItemIcon");

        panel.OpenInventory();
        // The third slot has no item and shows an empty description.
        Assert.Equal(new[] { Localization.Get("item_1_desc", null), Localization.Get("item_2_desc", null), "" }, slots.Select(s => Shown(s, "m_ItemDescription")));
        // Equipping with nothing selected equips nothing.
        Click(equip);
        Assert.Null(manager.EquippedItem);

        // After selecting slot 1 and equipping, item_2 is equipped, its sprite shows on the panel
        // and the popup closes with Out.
        Click(Get<Button>(slots[1], "m_SelectButton"));
        Click(equip);
        Assert.Same(slots[1].Item, manager.EquippedItem);
        Assert.Same(items[1].Sprite, icon.sprite);
        Assert.True(Fired(inventory, "Out"));

        panel.OpenInventory();
        // Selecting slot 0 clears slot 1's selected filter, and equipping item_1 unequips item_2
        // first, as the event order shows.
        Click(Get<Button>(slots[0], "m_SelectButton"));
        Assert.False(Get<Image>(slots[1], "m_SelectedFilter").gameObject.activeSelf);
        Click(equip);
        // Hidden at Start, the unequip button is shown by the popup's animation: its listener runs as a click would.
        Get<Button>(inventory, "m_UnequipButton").onClick.Invoke();
        // The second unequip finds nothing equipped and adds no event, so the list stays at four.
        Get<Button>(inventory, "m_UnequipButton").onClick.Invoke();
        Assert.Equal(new[] { "on item_2", "off item_2", "on item_1", "off item_1" }, events);
        Assert.Null(DataManager.GetEquippedItemId());
        Assert.False(icon.gameObject.activeSelf);
    }

    [Fact]
    public void NewGameVictoryRaisesTheBadgeAndUnlocksTheTrinketButtonAtItsLevel()
    {
        items = new[] { Item(1, 1, 0), Item(2, 1, 0) };
        // The golem starts at x = 10, past the course's end at MaxX 5, so Level1 ends as soon as
        // its progression manager runs.
        Engine.RegisterScene("Level1", () =>
        {
            new GameObject("golem").AddComponent<Health>().gameObject.AddComponent<Player>().transform.position = new Vector3(10f, 0f, 0f);
            Make<LevelProgressionManager>("progression").MaxX = 5f;
        });
        UnlockShop unlock = null;
        Engine.Build(() =>
        {
            BuildShop();
            // The shop unlocks at level id 2, and the trinket button waits 0.5 s before it opens
            // the inventory.
            unlock = Link(Make<UnlockShop>("unlockShop"), "levelManager", BuildLevelManager(), "equippedTrinketPanel", panel, "levelIdForUnlock", 2, "delayEquipped", 0.5f);
            // Both unlock objects start hidden, as in the scene.
            unlock.unlockGO.SetActive(false);
            unlock.unlockShopGO.SetActive(false);
            unlock.openShop.onClick.AddListener(shop.Show); // the scene's own listener
        });
        Engine.Step();
        Assert.False(Pastille.activeSelf);
        // While locked, the trinket button plays the locked animation and does not open the
        // inventory.
        Click(unlock.openTrinket);
        Assert.True(unlock.lockedGOAnimator.GetBool("trigger"));
        Assert.False(Fired(inventory, "In"));

        Engine.StepSeconds(1f);
        // Continuing from the victory raises the badge. It shows 2 because both items cost 1 and
        // need no trial.
        Click(unlock.levelManager.levelVictory.continueButton);
        Assert.True(Pastille.activeSelf);
        Assert.Equal("2", Get<Text>(panel, "m_BuyableAmount").text);

        // Two steps later the unlock object is shown.
        Engine.Step(2);
        Assert.True(unlock.unlockGO.activeSelf);
        // Before delayEquipped has passed the click does nothing; after 0.6 s it opens the
        // inventory and shows the shop's unlock object.
        Click(unlock.openTrinket);
        Assert.False(Fired(inventory, "In"));
        Engine.StepSeconds(0.6f);
        Click(unlock.openTrinket);
        Assert.True(Fired(inventory, "In"));
        Assert.True(unlock.unlockShopGO.activeSelf);
        // Opening the shop hides its unlock object.
        Click(unlock.openShop);
        Assert.False(unlock.unlockShopGO.activeSelf);
        // Both buttons go on opening their popups; the shop button keeps the listener its scene gave it.
        foreach (var popup in new object[] { inventory, shop }) Get<Animator>(popup, "m_Animator").ResetTrigger("In");
        Click(unlock.openTrinket);
        Click(unlock.openShop);
        Assert.True(Fired(inventory, "In") && Fired(shop, "In"));
    }

    [Fact]
    public void LevelShowsTheEquippedTrinketAndHidesOnEvents()
    {
        items = new[] { Item(1, 1, 0), Item(2, 1, 0) };
        // item_2 is saved as equipped and level 1 as reached before the menu is built; the second
        // Build then adds the level's displayers.
        Own();
        DataManager.SetEquippedItemId("item_2");
        DataManager.UpdateMaxLevelReached(1, true);
        Engine.Build(() => { BuildShop(); BuildLevelManager(); });
        IngameEquippedTrinketDisplayer ingame = null;
        TrialsEquippedTrinketDisplayer trials = null;
        PlayerHealthDisplayer health = null;
        Engine.Build(() =>
        {
            new GameObject("golem").AddComponent<Health>().gameObject.AddComponent<Player>();
            health = Link(Make<PlayerHealthDisplayer>("health"));
            ingame = Link(Make<IngameEquippedTrinketDisplayer>("ingame"));
            trials = Link(Make<TrialsEquippedTrinketDisplayer>("trials"));
        });
        Engine.Step();
        // In the level, the ingame panel shows the equipped item_2 while the trials panel stays
        // hidden.
        GameObject ingamePanel = Get<GameObject>(ingame, "m_TrinketPanel"), trialsPanel = Get<GameObject>(trials, "m_TrinketPanel");
        Assert.True(ingamePanel.activeSelf);
        Assert.Same(items[1].Sprite, Get<Image>(ingame, "m_TrinketIcon").sprite);
        Assert.False(trialsPanel.activeSelf);

        // HideEquippedTrinket swaps the panels: the trials panel shows the same icon and plays
        // NoTrinketAllowed.
        EventManager.TriggerEvent(GameEventId.HideEquippedTrinket);
        Assert.False(ingamePanel.activeSelf);
        Assert.True(trialsPanel.activeSelf);
        Assert.Same(items[1].Sprite, Get<Image>(trials, "m_TrinketIcon").sprite);
        Assert.True(Fired(trials, "NoTrinketAllowed"));
        // HideHealthBar hides the health displayer's object.
        EventManager.TriggerEvent(GameEventId.HideHealthBar);
        Assert.False(health.gameObject.activeSelf);

        // With nothing equipped, the same event leaves the trials panel hidden.
        InventoryManager.instance.UnequipCurrentItem();
        trialsPanel.SetActive(false);
        EventManager.TriggerEvent(GameEventId.HideEquippedTrinket);
        Assert.False(trialsPanel.activeSelf);
    }

    [Fact]
    public void GoldAndTrialsGatePurchasesAndOwnedItemsComeBackAfterARestart()
    {
        // Both items cost 2, and item_2 needs one trial. With 3 gold and 0 trials only item_1 is
        // buyable, so the count is 1.
        items = new[] { Item(1, 2, 0), Item(2, 2, 1) };
        Gold(3);
        Engine.Build(BuildShop);
        Engine.Step();
        var shopManager = ShopManager.instance;
        shop.Show();
        Assert.Equal(1, shopManager.GetBuyableAmount());
        // Buying item_2 with no trial is refused and the gold stays at 3.
        shopManager.BuyItem(items[1]);
        Assert.Equal(3, shopManager.GetAvailableGold());

        // Completing a level with id 100 yields one trial, and RefreshPastille updates the badge
        // to 2.
        var trial = Make<Level>("trial");
        trial.levelId = 100;
        DataManager.CompleteLevel(trial, 0f, true);
        panel.RefreshPastille();
        Assert.Equal("2", Get<Text>(panel, "m_BuyableAmount").text);
        // The first purchase leaves 3 − 2 = 1 gold; the second is refused, so the inventory holds
        // one item and the badge goes down.
        shopManager.BuyItem(items[0]);
        shopManager.BuyItem(items[0]);
        Assert.Equal(1, shopManager.GetAvailableGold());
        Assert.Single(InventoryManager.instance.Items);
        Assert.False(Pastille.activeSelf);
        // At 1 gold item_2 is refused too, and it stays the only item for sale.
        shopManager.BuyItem(items[1]);
        Assert.Single(shopManager.AvailableItems);
        // Gold(4) marks levels 51 to 54, giving 4 earned − 2 spent = 2 gold, enough for item_2,
        // which is then equipped.
        Gold(4);
        shopManager.BuyItem(items[1]);
        InventoryManager.instance.Equip(InventoryManager.instance.Items[1]);

        Assert.Empty(Engine.Errors);
        // Reset drops the world and Load restores the saved data. The rebuilt menu lists both
        // items with item_2 equipped, and 4 − 4 leaves 0 gold.
        Engine.Reset();
        DataManager.Load();
        Engine.Build(BuildShop);
        Engine.Step();
        Assert.Equal(new[] { "item_1", "item_2" }, InventoryManager.instance.Items.Select(i => i.Template.Id));
        Assert.Same(items[1], InventoryManager.instance.EquippedItem.Template);
        Assert.Same(items[1].Sprite, Get<Image>(panel, "m_ItemIcon").sprite);
        Assert.Equal(0, ShopManager.instance.GetAvailableGold());
        shop.Show();
        // With every item owned, the shop shows its empty panel, and the final click presses buy
        // with no item on show.
        Assert.True(Get<GameObject>(shop, "m_EmptyShopPanel").activeSelf);
        Click(Get<Button>(shop, "m_BuyButton"));
    }
}
