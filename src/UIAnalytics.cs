/*
 * Sends the given string as a GameAnalytics design event.
 */
using UnityEngine;

public class UIAnalytics : MonoBehaviour
{
    public void SendDesignEvent(string value)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(value);
    }
}
