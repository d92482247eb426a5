/*
 * Abstract component base whose subclasses each return a float priority from GetPriority.
 */
using UnityEngine;

public abstract class PriorityCalculator : MonoBehaviour
{
    public abstract float GetPriority();
}
