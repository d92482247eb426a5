using UnityEngine;

/// <summary>
/// Marks the golem's path to a level on the menu map; a Level links it, nothing reads it.
/// </summary>
public class WalkingGolemPath : MonoBehaviour
{
}
