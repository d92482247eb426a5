using UnityEngine;

/// <summary>
/// The content of a speech bubble.
/// </summary>
public class BubbleItem : ScriptableObject
{
    /// <summary>
    /// Localization key of the text; shown as is when it has no translation.
    /// </summary>
    public string textKey;
}
