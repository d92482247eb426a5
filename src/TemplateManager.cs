/*
 * Builds an id-to-item lookup from the assigned TemplateIndexer once in Awake. FindItem answers
 * queries from that lookup and returns null for an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;

public class TemplateManager : Singleton<TemplateManager>
{
    [SerializeField]
    private TemplateIndexer m_TemplateIndexer;
    private Dictionary<string, ItemSO> m_ItemTemplates = new Dictionary<string, ItemSO>();

    protected override void Awake()
    {
        base.Awake();

        Init();
        m_Instance = this;
    }

    private void Init()
    {
        SetupItems();
    }

    private void SetupItems()
    {
        for (int i = 0; i < m_TemplateIndexer.items.Count; i++)
        {
            // Add throws on a repeated Id, so each indexed item needs a distinct one.
            m_ItemTemplates.Add(m_TemplateIndexer.items[i].Id, m_TemplateIndexer.items[i]);
        }
    }

    public ItemSO FindItem(string aId)
    {
        if (m_ItemTemplates.ContainsKey(aId))
        {
            return m_ItemTemplates[aId];
        }

        return null;
    }
}
