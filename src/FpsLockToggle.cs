/*
 * An on/off switch for the FPS lock. The active option's label takes onColor and the other takes
 * offColor. A click that changes the state stores it in DataManager, and the data is saved when
 * the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsLockToggle : MonoBehaviour
{
    public Text offText;
    public Text onText;
    public Color onColor;
    public Color offColor;

    private bool _enabled;

    public void Awake()
    {
        _enabled = DataManager.IsFpsLockEnabled();
        onText.color = _enabled ? onColor : offColor;
        offText.color = _enabled ? offColor : onColor;
    }

    public void OnOnClicked()
    {
        // Clicking the option that is already active does nothing.
        if (!_enabled)
        {
            onText.color = onColor;
            offText.color = offColor;
            _enabled = true;

            DataManager.SetFpsLock(true);
        }
    }

    public void OnOffClicked()
    {
        if (_enabled)
        {
            onText.color = offColor;
            offText.color = onColor;
            _enabled = false;

            DataManager.SetFpsLock(false);
        }
    }
    
    public void OnDisable()
    {
        DataManager.Save();
    }
}
