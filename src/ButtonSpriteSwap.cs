/*
 * Swaps a UI image's sprite between tap, hold and default states. A press shows the tap sprite and
 * records its time. Update shows the hold sprite once the press has lasted timeHold seconds, and
 * after release it restores the default once minTimeTap seconds have passed since the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonSpriteSwap : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public Sprite defaultSprite;
    public Sprite tapSprite;
    public Sprite holdSprite;
    [Tooltip("Duration of tap")]
    public float minTimeTap;
    [Tooltip("Time for the button to be considered hold")]
    public float timeHold;

    private bool _down;
    private Image _image;
    private float _lastTapTime;

    public void Awake()
    {
        _image = GetComponent<Image>();
    }

    public void Update()
    {
        if (_down)
        {
            if (_lastTapTime + timeHold < Time.time)
            {
                _image.sprite = holdSprite;
            }
        }
        else
        {
            // This is measured from the press, not the release, so a press longer than minTimeTap
            // returns to the default sprite on the first frame after release.
            if (_lastTapTime + minTimeTap < Time.time)
            {
                _image.sprite = defaultSprite;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _down = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _down = true;
        _image.sprite = tapSprite;
        _lastTapTime = Time.time;
    }
}
