/*
 * Shows a trial level's entry button once its unlocking level is reached. At start, this happens
 * if the highest unlocked level is at least levelIdForUnlock - 1. Later, it happens with a pop
 * animation when the level manager reports exactly that level unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTrialUnlock : MonoBehaviour
{
    public MainMenu.LevelManager levelManager;
    public MainMenu.Level level;
    public int levelIdForUnlock;
    public Animator animator;
    public GameObject button;
    public Image steles;
    public Sprite steles_complete;

    public void Awake()
    {
        levelManager.OnLevelUnlocked += OnLevelUnlocked;

        // The completed stele sprite is set once the trial is done.
        if (DataManager.GetLevelData(level.levelId).FirstDone)
        {
            steles.sprite = steles_complete;
        }
    }

    public void Start()
    {
        int levelMax = MainMenu.LevelManager.Instance.LevelMax;

        // For example, with levelIdForUnlock 5 the button appears once LevelMax reaches 4.
        if (levelMax + 1 >= levelIdForUnlock)
        {
            button.SetActive(true);
        }
    }

    private void OnLevelUnlocked(MainMenu.Level currentLevel, MainMenu.Level unlockedLevel, bool betterMedal)
    {
        if (levelIdForUnlock != unlockedLevel.levelId)
        {
            return;
        }

        button.SetActive(true);
        animator.SetTrigger("pop");
    }
}
