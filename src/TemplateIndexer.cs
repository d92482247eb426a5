using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The catalogue of trinket templates.
/// </summary>
public class TemplateIndexer : ScriptableObject
{
    public List<ItemSO> items = new List<ItemSO>();
}
