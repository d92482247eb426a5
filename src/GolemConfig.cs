using System;

/// <summary>
/// The golem's attack settings and unlock flags, held by Player; tutorials change them per level.
/// </summary>
[Serializable]
public class GolemConfig
{
    public bool rollUnlocked = true;
    public GolemConfigSO.AttackData punchAttack = new GolemConfigSO.AttackData { inputName = "Punch", minDelayNormalAttack = 0.1f, minDelayHoldAttack = 1f };
    public GolemConfigSO.AttackData grabAttack = new GolemConfigSO.AttackData { inputName = "Grab", minDelayNormalAttack = 0.5f, minDelayHoldAttack = 1f };
    public GolemConfigSO.AttackData explosionAttack = new GolemConfigSO.AttackData { inputName = "Explosion", canUseHold = false, minDelayNormalAttack = 3f, minDelayHoldAttack = 6f };
}
