using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows on its Text the localized string for its key, and follows a language change.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    [SerializeField] private string m_Key;
    private string m_Fallback;

    private void OnEnable()
    {
        Localization.OnLanguageChanged += Refresh;
        if (!string.IsNullOrEmpty(m_Key))
        {
            Refresh();
        }
    }

    private void OnDisable()
    {
        Localization.OnLanguageChanged -= Refresh;
    }

    /// <summary>
    /// Shows the key itself when it has no string.
    /// </summary>
    public void Set(string key)
    {
        Set(key, key);
    }

    /// <summary>
    /// Shows fallback when the key has no string in the selected language.
    /// </summary>
    public void Set(string key, string fallback)
    {
        m_Key = key;
        m_Fallback = fallback;
        Refresh();
    }

    private void Refresh()
    {
        GetComponent<Text>().text = string.IsNullOrEmpty(m_Key) ? string.Empty : Localization.Get(m_Key, m_Fallback ?? m_Key);
    }
}
