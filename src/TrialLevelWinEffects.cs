/*
 * Plays a trial-win effect at a level's position. Launch stores the level and starts the animator,
 * SwitchStele swaps that level's stele sprite and needs Launch to have run first, and ShakeCamera
 * triggers the menu camera shake.
 */
using MainMenu;
using UnityEngine;

public class TrialLevelWinEffects : MonoBehaviour
{
    public Sprite steles_complete;
    public Animator animator;

    private Level _level;

    public void Launch(Level level)
    {
        _level = level;
        transform.position = level.transform.position;
        animator.SetTrigger("start");
    }

    public void SwitchStele()
    {
        _level.GetComponent<LevelTrialUnlock>().steles.sprite = steles_complete;
    }

    public void ShakeCamera()
    {
        MainMenuCameraShake.Shake();
    }
}
