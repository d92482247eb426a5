/*
 * Trigger zone that registers itself on a Player's attack control while the player is inside and
 * blocks rolling; other code can read attackName and hold through the registered zone. On exit the
 * zone unregisters itself and allows rolling again, but only if it is still the registered zone.
 */
using UnityEngine;

public class SingleAttackZone : MonoBehaviour
{
    public string attackName;
    public bool hold;

    private void OnTriggerEnter(Collider collider)
    {
        if (!collider.CompareTag("Player"))
        {
            return;
        }

        CharacterAttackUserControl control = FindAttackControl(collider);
        if (control != null)
        {
            // A zone entered later simply replaces the earlier one.
            control.SingleAttackZone = this;
        }

        TrySetCanRollValue(collider, false);
    }

    private void OnTriggerExit(Collider collider)
    {
        if (!collider.CompareTag("Player"))
        {
            return;
        }

        CharacterAttackUserControl control = FindAttackControl(collider);
        if (control != null)
        {
            // Clears only this zone: a zone entered after it stays registered, and rolling blocked.
            if (control.SingleAttackZone != this)
            {
                return;
            }
            control.SingleAttackZone = null;
        }

        TrySetCanRollValue(collider, true);
    }

    /// <summary>
    /// The callers already checked the Player tag, so this helper searches any collider it is
    /// given.
    /// </summary>
    private void TrySetCanRollValue(Collider collider, bool value)
    {
        CharacterUserControl control = collider.GetComponentInChildren<CharacterUserControl>();
        if (control != null)
        {
            control.canRoll = value;
        }
    }

    private CharacterAttackUserControl FindAttackControl(Collider collider)
    {
        return collider.GetComponentInChildren<CharacterAttackUserControl>();
    }
}
