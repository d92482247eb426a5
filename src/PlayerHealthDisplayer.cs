/*
 * Shows the player's health as a fill bar, as a heart whose alpha follows the same fraction, and
 * as a pulse animator parameter; a global hide event deactivates the whole display.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealthDisplayer : MonoBehaviour
{
    public bool invisible;

    public Image lifeBar;

    public Image heart;

    public Animator heartLifePulseAnimator;

    private Health playerHealth;

    void Awake()
    {
        EventManager.StartListening(GameEventId.HideHealthBar, OnHideHealthBarEvent);

        if (invisible)
        { 
            gameObject.SetActive(false);
        }
    }

    void Start()
    {
        playerHealth = Player.Current.gameObject.GetComponent<Health>();
        playerHealth.onHealthChanged.AddListener(OnHealthChanged);
    }

    /// <summary>
    /// Example: a healthPercent of 0.25 fills a quarter of the bar and makes the heart 25% opaque.
    /// </summary>
    void OnHealthChanged(float healthPercent)
    {
        lifeBar.fillAmount = healthPercent;
        heart.color = new Color(1f, 1f, 1f, healthPercent);

        if (heartLifePulseAnimator.isInitialized)
        {
            heartLifePulseAnimator.SetFloat("health", healthPercent);
        }
    }

    void OnHideHealthBarEvent()
    {
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // playerHealth is still null when Start never ran, for example after invisible deactivated
        // the object in Awake.
        if (playerHealth != null)
        {
            playerHealth.onHealthChanged.RemoveListener(OnHealthChanged);
        }

        EventManager.StopListening(GameEventId.HideHealthBar, OnHideHealthBarEvent);
    }
}
