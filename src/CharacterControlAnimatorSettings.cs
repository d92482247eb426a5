using UnityEngine;

/// <summary>
/// Clears the golem's input triggers at the end of each frame so none stays buffered, unless a
/// hint, slow motion or countdown blocks the reset.
/// </summary>
public class CharacterControlAnimatorSettings : MonoBehaviour
{
    public Animator animator;
    public bool resetBlocked;
    public string[] triggers = { "Punch1", "Punch2", "Punch3", "BigPunch", "Grab", "HoldGrab", "Explosion", "HoldExplosion", "Roll" };

    private void LateUpdate()
    {
        if (resetBlocked || animator == null)
        {
            return;
        }
        for (int i = 0; i < triggers.Length; i++)
        {
            animator.ResetTrigger(triggers[i]);
        }
    }
}
