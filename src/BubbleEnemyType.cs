/// <summary>
/// The kind of enemy speaking; BubbleManager picks the bubble drawn for it.
/// </summary>
public enum BubbleEnemyType
{
    Default
}
