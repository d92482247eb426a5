/*
 * Shows on a slider how far the trigger zone manager is toward its next activation, scaled down by
 * the player's progression.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenfortsDisplayer : MonoBehaviour
{
    public GameObject handle;

    public TriggerZoneManager triggerZoneManager;

    public Slider playerProgression;

    private Slider _slider;
    // Use this for initialization
    public void Awake() 
    {
        if (triggerZoneManager == null)
        {
            // Disabling the component stops Update, which reads triggerZoneManager every frame.
            enabled = false;
        }
        _slider = GetComponent<Slider>();
        handle.SetActive(false);
    }
	
	// Update is called once per frame
	public void Update() 
    {
		if(triggerZoneManager.Started)
        {
            if(triggerZoneManager.NextTriggerActivationTime == -1f)
            {
                gameObject.SetActive(false);
            }

            // Example: with a NextTriggerActivationTime of 10 and 5 seconds since
            // LastSetNextTriggerActivationTime, t is 0.5; with a progression of 0.2, the slider
            // shows 0.4.
            var t = (Time.time - triggerZoneManager.LastSetNextTriggerActivationTime)/ triggerZoneManager.NextTriggerActivationTime;

            _slider.value = t * (1f - playerProgression.value);
            handle.SetActive(true);
        }
	}
}
