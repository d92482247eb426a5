using UnityEngine;

/// <summary>
/// A trinket template of the catalogue; Id must be unique (TemplateManager indexes by it).
/// </summary>
public class ItemSO : ScriptableObject
{
    public string Id;
    public string NameKey;
    public string DescriptionKey;
    public Sprite Sprite;
    public int Price;
    public int TrialsRequired;
}
