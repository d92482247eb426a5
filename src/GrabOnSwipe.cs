/*
 * When a swipe is consumed, tries to enqueue the player's grab attack.
 */
using UnityEngine;

public class GrabOnSwipe : ActionOnSwipe
{
	protected override void OnSwipeConsumed()
	{
		Player.Current.attackControl.TryEnqueueAttack(Player.Current.GolemConfig.grabAttack);
	}
}
