using UnityEngine;

public class ToggleEvent : MonoBehaviour 
{
	public BoolEvent onValueChanged = new BoolEvent();
	public bool isOn;
	bool previousState;
	// Update is called once per frame
	void Update () 
	{
		// Invokes only on frames where isOn differs from the last frame. previousState starts
		// false, so an initial true fires on the first Update.
		if (isOn != previousState)
			onValueChanged.Invoke (isOn);
		previousState = isOn;
	}
}
