/*
 * In Start, deactivates the game object of every listed UI element once; this component never
 * shows them again.
 */
using UnityEngine;

public class HideUiElements : MonoBehaviour
{
    #region Inspector
    public RectTransform[] uiElements;
    #endregion

    #region Unity methods
    void Start()
    {
        for (int i = 0; i < uiElements.Length; i++)
        {
            uiElements[i].gameObject.SetActive(false);
        }
    }
    #endregion
}
