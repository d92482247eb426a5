using System;
using UnityEngine;

/// <summary>
/// The golem's settings asset; its AttackData describes one attack.
/// </summary>
public class GolemConfigSO : ScriptableObject
{
    [Serializable]
    public class AttackData
    {
        public bool unlocked = true;
        public bool canUseHold = true;
        /// <summary>
        /// Cooldowns in unscaled seconds between two normal or two held uses.
        /// </summary>
        public float minDelayNormalAttack;
        public float minDelayHoldAttack;
        /// <summary>
        /// "Punch", "Grab" or "Explosion".
        /// </summary>
        public string inputName;
    }
}
