/*
 * Gates the trinket button behind a level. While that level is out of reach, the button only plays
 * a locked animation. When LevelManager reports that exact level unlocked, the button is rewired
 * through a one-time unlock sequence that also reveals a shop unlock marker.
 */
using MainMenu;
using UnityEngine;
using UnityEngine.UI;

public class UnlockShop : MonoBehaviour
{
    public LevelManager levelManager;
    
    public int levelIdForUnlock;
    public Button openTrinket;
    public GameObject unlockGO;


    public Button openShop;
    public GameObject unlockShopGO;

    public EquippedTrinketPanel equippedTrinketPanel;

    public Animator lockedGOAnimator;
    public float delayEquipped;

    private float _unlockEquippedStartTime;

    public void Awake()
    {
        levelManager.OnLevelUnlocked += OnLevelUnlocked;
    }

    public void Start()
    {
        int levelMax = LevelManager.Instance.LevelMax;

        // Example: with levelIdForUnlock 6, a LevelMax of 5 or more already opens the inventory.
        if (levelMax + 1 >= levelIdForUnlock)
        {
            openTrinket.onClick.AddListener(() => { equippedTrinketPanel.OpenInventory();});
        }
        else
        {
            openTrinket.onClick.AddListener(() => { lockedGOAnimator.SetTrigger("trigger"); });
        }
    }

    private void OnLevelUnlocked(Level currentLevel, Level unlockedLevel, bool betterMedal)
    {
        if (levelIdForUnlock != unlockedLevel.levelId)
        {
            return;
        }

        unlockGO.SetActive(true);
        _unlockEquippedStartTime = Time.time;
        openTrinket.onClick.RemoveAllListeners();
        openTrinket.onClick.AddListener(() => {
            // Clicks within delayEquipped seconds of the unlock are ignored; with 1.5, any click
            // sooner than 1.5 seconds after it does nothing.
            if (Time.time < _unlockEquippedStartTime + delayEquipped)
            {
                return;
            }

            unlockGO.SetActive(false);
            equippedTrinketPanel.OpenInventory();
            // After the first accepted click, the button is reset to simply opening the inventory,
            // so the sequence runs once.
            openTrinket.onClick.RemoveAllListeners();
            openTrinket.onClick.AddListener(() => { equippedTrinketPanel.OpenInventory(); });

            unlockShopGO.SetActive(true);
            // The shop marker hides on its first click, and that listener then removes itself.
            openShop.onClick.AddListener(() => {
                unlockShopGO.SetActive(false);
                openShop.onClick.RemoveAllListeners();
            });
        });
    }
}
