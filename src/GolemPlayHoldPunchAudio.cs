/*
 * Plays the assigned audio source whenever PlayHoldPunchAudio is called.
 */
using UnityEngine;

public class GolemPlayHoldPunchAudio : MonoBehaviour 
{
	public AudioSource holdPunchSource;


	public void PlayHoldPunchAudio(){
		holdPunchSource.Play();
	}
}
