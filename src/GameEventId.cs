/// <summary>
/// Ids of the parameterless events that EventManager stores listeners for and raises.
/// </summary>
public enum GameEventId
{
    HideEquippedTrinket,
    HideHealthBar
}
