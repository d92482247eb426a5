using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses which attacks count for a ReactToAttack: those named in allowedAttacks.
/// </summary>
public class ReactToAttackFilter : MonoBehaviour
{
    public List<string> allowedAttacks = new List<string>();

    public bool Accepts(Attack attack)
    {
        return allowedAttacks.Contains(attack.attackName);
    }
}
