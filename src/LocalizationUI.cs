/*
 * A language picker in which each item pairs a language id with an outline. Awake outlines the
 * item matching the selected language. Clicking another item moves the outline and sets
 * Localization.SelectedLanguageId.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationItem : MonoBehaviour
{
    public string id;
    public UnityEngine.UI.Outline outline;
}

public class LocalizationUI : MonoBehaviour
{
    public List<LocalizationItem> localizationItems;

    private LocalizationItem _currentLocalizationItem;

    public void Awake()
    {
        var selectedItem = localizationItems.Find(i => i.id == Localization.SelectedLanguageId);
        selectedItem.outline.enabled = true;
        _currentLocalizationItem = selectedItem;
    }

    public void OnLocalizationItemClicked(LocalizationItem item)
    {
        // Clicking the current language again changes nothing.
        if (_currentLocalizationItem.id == item.id)
        {
            return;
        }

        _currentLocalizationItem.outline.enabled = false;
        item.outline.enabled = true;
        _currentLocalizationItem = item;

        Localization.SelectedLanguageId = item.id;
    }
}
