/*
 * Picks the golem face sprite from the player's health and rage. Both values are re-read whenever
 * either the health event or the rage event fires, whatever value that event carried. Listeners
 * are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class GolemFaceDisplayer : MonoBehaviour
{
    public Image container;
    public Sprite angryFace;
    public Sprite happyFace;
    public Sprite neutralFace;
    public Sprite sadFace;

    private RageHolder _rage;
    private Health _playerHealth;

    public void Start()
    {
        _rage = Player.Current.rageHolder;
        _playerHealth = Player.Current.GetComponent<Health>();

        _playerHealth.onHealthChanged.AddListener(OnValueChanged);
        _rage.onRageChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(float value)
    {
        // For example, 60 of 100 health gives 0.6, which shows the neutral face.
        float health = _playerHealth.CurrentHealth / _playerHealth.MaxHealth;
        float rage = _rage.RageAmount;

        // Full rage, exactly 100, overrides health. Health is compared as a share of its maximum,
        // rage on its own 0..100 scale.
        if (rage == 100)
        {
            container.sprite = angryFace;
        }
        else if (health >= 0.8)
        {
            container.sprite = happyFace;
        }
        else if (health < 0.8 && health >= 0.5)
        {
            container.sprite = neutralFace;
        }
        else
        {
            // Below half health, the sad face is shown.
            container.sprite = sadFace;
        }
    }

    public void OnDestroy()
    {
        // These null checks cover destruction before Start has run.
        if (_playerHealth != null)
        {
            _playerHealth.onHealthChanged.RemoveListener(OnValueChanged);
        }
        if (_rage != null)
        {
            _rage.onRageChanged.RemoveListener(OnValueChanged);
        }
    }
}
