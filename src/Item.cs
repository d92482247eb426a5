using UnityEngine;

/// <summary>
/// An owned trinket, made from its template.
/// </summary>
public class Item
{
    private readonly ItemSO m_Template;
    public ItemSO Template { get { return m_Template; } }

    public Sprite Sprite { get { return m_Template.Sprite; } }
    public string DescriptionKey { get { return m_Template.DescriptionKey; } }

    public Item(ItemSO aTemplate)
    {
        m_Template = aTemplate;
    }
}
