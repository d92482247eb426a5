/*
 * Plays the audio source every time the character control raises onRoll.
 */
using UnityEngine;

public class GolemRollSound : MonoBehaviour
{
	public CharacterUserControl characterUserControl;
	public AudioSource audioSource;

	public void Awake()
	{
		characterUserControl.onRoll += OnRoll;
	}

	private void OnRoll()
	{
		audioSource.Play();
	}
}
