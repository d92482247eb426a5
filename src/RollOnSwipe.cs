/*
 * Makes the player try to roll when a swipe is consumed, but only once rolling is unlocked.
 */
using UnityEngine;

public class RollOnSwipe : ActionOnSwipe
{
    protected override void OnSwipeConsumed()
    {
        if (Player.Current.GolemConfig.rollUnlocked)
            Player.Current.userControl.TryRoll();
    }
}
