/*
 * Shows how far the player has moved across the level's x range, on both a slider and a fill bar.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class LevelProgressionDisplayer : MonoBehaviour
{
    public LevelProgressionManager levelProgressionManager;
    public Image backgroundBar;

    private Slider _progressionSlider;
    private GameObject _player;
    private float _length;

    public void Awake()
    {
        _player = Player.Current.gameObject;
        _progressionSlider = GetComponent<Slider>();

        if (levelProgressionManager == null)
        {
            Debug.LogWarning("levelProgressionManager is null");
        }
    }

	public void Start()
    {
        if (levelProgressionManager != null)
        { 
            _length = levelProgressionManager.MaxX - levelProgressionManager.MinX;
        }
        else
        {
            // Update reads levelProgressionManager without a check, so the component disables
            // itself when there is no manager.
            enabled = false;
        }
	}

    public void Update()
    {
        // This is the fraction of the range. For example, MinX 0, MaxX 200 and the player at 50
        // give 0.25. Values past either end are not clamped here.
        var newValue = (_player.transform.position.x - levelProgressionManager.MinX) / _length;
        _progressionSlider.value = newValue;
        backgroundBar.fillAmount = newValue;
    }
}
