/*
 * Enqueues the player's explosion attack on a double tap, but only if the attack is unlocked, the
 * game is not paused and its cooldown has run out; it then raises OnExplosion. Cooldowns count
 * down in unscaled time every frame and are reloaded from the golem config after each attack. A
 * hold variant takes the same path with its own cooldown, is further gated by m_EnableHoldAttack
 * and the attack's canUseHold flag, and raises OnExplosionHold.
 */
using UnityEngine;

public class ExplosionOnTap : MonoBehaviour
{
	[SerializeField]
	private float m_HoldDelay = 0.3f;
	private bool m_HoldAvailable;

	[SerializeField]
	private DoubleTapGesture m_DoubleTapGesture;
	[SerializeField]
	private bool m_EnableHoldAttack;

	public System.Action OnExplosion, OnExplosionHold;

	private float m_LeftTapTime, m_RightTapTime, m_KeyPressTime;

	GolemConfig m_GolemConfig;

    float nextExplosionDelay;
    float nextHoldExplosionDelay;

	public void Start()
	{
		m_DoubleTapGesture.OnDoubleTap += ExplosionAttack;
		m_GolemConfig = Player.Current.GolemConfig;
	}

	private void Update()
	{
        // Unscaled time keeps cooldowns running down while time is slowed. They keep falling below
        // zero, and only a positive value blocks an attack.
        nextExplosionDelay -= Time.unscaledDeltaTime;
        nextHoldExplosionDelay -= Time.unscaledDeltaTime;

		// m_HoldAvailable starts false and is cleared here, so a hold explosion is never
		// enqueued without a hold.
		if (m_HoldAvailable)
		{
			m_HoldAvailable = false;
			HoldExplosionAttack();
		}
	}

	private void ExplosionAttack()
	{
        if (Time.timeScale == 0 || nextExplosionDelay > 0)
            return;
		
		GolemConfigSO.AttackData explosionAttack = Player.Current.GolemConfig.explosionAttack;

		if (explosionAttack.unlocked)
		{
			CharacterAttackUserControl.AttackInfo attackInfo = new CharacterAttackUserControl.AttackInfo(explosionAttack, false);
			Player.Current.attackControl.EnqueueAttack(attackInfo);
            // For example, a delay of 0.5 blocks the next double tap for half a real-time second.
            nextExplosionDelay = m_GolemConfig.explosionAttack.minDelayNormalAttack;

			if (OnExplosion != null)
			{
				OnExplosion();
			}
		}
	}

	private void HoldExplosionAttack()
	{
        if (!m_EnableHoldAttack || Time.timeScale == 0 || nextHoldExplosionDelay > 0)
            return;

		GolemConfigSO.AttackData explosionAttack = Player.Current.GolemConfig.explosionAttack;

		if (explosionAttack.unlocked && explosionAttack.canUseHold)
		{
			CharacterAttackUserControl.AttackInfo attackInfo = new CharacterAttackUserControl.AttackInfo(explosionAttack, true);
			Player.Current.attackControl.EnqueueAttack(attackInfo);
			nextHoldExplosionDelay = m_GolemConfig.explosionAttack.minDelayHoldAttack;

			if (OnExplosionHold != null)
			{
				OnExplosionHold();
			}
		}
	}
}
