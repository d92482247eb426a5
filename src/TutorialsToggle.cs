/*
 * Two labels act as an on/off switch for tutorials: the chosen side gets onColor and the other
 * gets offColor, and the choice is stored through DataManager and saved when the component is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialsToggle : MonoBehaviour
{
    public Text offText;
    public Text onText;

    public Color onColor;
    public Color offColor;

    bool _enabled;

    public void Awake()
    {
        _enabled = DataManager.IsTutorialsEnabled();
        onText.color = _enabled ? onColor : offColor;
        offText.color = _enabled ? offColor : onColor;
    }

    public void OnOnClicked()
    {
        // Clicking the side that is already chosen does nothing.
        if (!_enabled)
        {
            onText.color = onColor;
            offText.color = offColor;
            _enabled = true;
            DataManager.SetTutorials(true);
        }        
    }

    public void OnOffClicked()
    {
        if (_enabled)
        {
            onText.color = offColor;
            offText.color = onColor;
            _enabled = false;
            DataManager.SetTutorials(false);
        }        
    }

    public void OnDisable()
    {
        DataManager.Save();
    }
}
