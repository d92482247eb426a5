/*
 * Trigger zone that turns off a Player-tagged collider's attack inputs and rolling while it is
 * inside, and turns both back on when it leaves. Both components are searched for in the
 * collider's children on every enter and exit.
 */
using UnityEngine;

public class NoAttackInputZone : MonoBehaviour
{

    private void OnTriggerEnter(Collider collider)
    {
        CharacterAttackUserControl control = FindAttackControl(collider);
        if (control != null)
        {
            control.EnableAttackInputs = false;
        }

        TrySetCanRollValue(collider, false);
    }

    private void OnTriggerExit(Collider collider)
    {
        CharacterAttackUserControl control = FindAttackControl(collider);
        if (control != null)
        {
            control.EnableAttackInputs = true;
        }

        TrySetCanRollValue(collider, true);
    }

    private void TrySetCanRollValue(Collider collider, bool value)
    {
        if (collider.CompareTag("Player"))
        {
            CharacterUserControl control = collider.GetComponentInChildren<CharacterUserControl>();
            if (control != null)
            {
                control.canRoll = value;
            }
        }
    }

    /// <summary>
    /// Returns null for any collider not tagged Player, so other objects pass through with no
    /// effect.
    /// </summary>
    private CharacterAttackUserControl FindAttackControl(Collider collider)
    {
        return collider.CompareTag("Player") ? collider.GetComponentInChildren<CharacterAttackUserControl>() : null;
    }

}
