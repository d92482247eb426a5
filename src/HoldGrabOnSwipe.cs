/*
 * When a swipe is consumed, tries to enqueue the hold version of the player's grab attack.
 */
using UnityEngine;

public class HoldGrabOnSwipe : ActionOnSwipe
{
	protected override void OnSwipeConsumed()
	{
		Player.Current.attackControl.TryEnqueueHoldAttack(Player.Current.GolemConfig.grabAttack);
	}
}
