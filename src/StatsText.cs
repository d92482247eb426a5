/*
 * Sets this object's Text once, in Awake, to the localized string of the first entry whose
 * minLevel the highest reached level meets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatsText : MonoBehaviour
{
    [Serializable]
    public struct StatsTextInternal
    {
        public int minLevel;
        public string textKey;
    }

    public List<StatsTextInternal> keys = new List<StatsTextInternal>();

    private Text _text;

    public void Awake()
    {
        _text = GetComponent<Text>();

        int maxLevelReached = DataManager.GetMaxLevelReached();

        for (int i = 0; i < keys.Count; i++)
        {
            StatsTextInternal keyInfo = keys[i];
            // Entries are tested in list order, so higher thresholds must come first; with
            // thresholds 10, 5, 0 and level 7, the second key is used. If none match, the text
            // keeps its existing content.
            if(maxLevelReached >= keyInfo.minLevel)
            {
                _text.text = Localization.Get(keyInfo.textKey, string.Empty);
                break;
            }
        }
    }
}
