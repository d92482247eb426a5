/*
 * On the level-end event, hands the golem to UnscaledAutoMove, disables player input and hit
 * reactions, switches the animator to unscaled time and plays the optional end FX.
 */
using UnityEngine;


public class GolemOnEndLevel : MonoBehaviour
{
    public Animator animator;
    public UnscaledAutoMove unscaledAutoMove;
    public CharacterUserControl characterUserControl;
    public CharacterAttackUserControl characterAttackUserControl;
    public Collider reactToAttackHitbox;
    public ParticleSystem endLevelFX;

    public void Start()
    {
        // With no progression manager the handler is never registered.
        if (LevelProgressionManager.Instance != null)
        {
            LevelProgressionManager.Instance.OnLevelEnd += OnLevelEnd;
        }
    }


    private void OnLevelEnd()
    {
        unscaledAutoMove.enabled = true;
        characterUserControl.enabled = false;
        characterAttackUserControl.enabled = false;
        // Lets animation run regardless of Time.timeScale.
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        reactToAttackHitbox.enabled = false;
        if (endLevelFX != null)
        {
            endLevelFX.Play();
        }
    }
}
