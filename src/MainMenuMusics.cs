/*
 * Plays a random menu track each time this component is enabled, and follows the music volume
 * setting through Volume's change event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuMusics : MonoBehaviour
{
	public AudioSource audioSource;
	public List<AudioClip> audioClips;

	/// <summary>
	/// Static, so the no-repeat rule holds across reloads of this component's scene.
	/// </summary>
	private static int _lastIndex = -1;

	public void Awake()
	{
		audioSource.volume = Volume.MusicVolume;
		Volume.onMusicVolumeChanged += OnMusicVolumeChanged;
	}

	// The static event outlives the menu scene.
	public void OnDestroy()
	{
		Volume.onMusicVolumeChanged -= OnMusicVolumeChanged;
	}

	private void OnMusicVolumeChanged(float value)
	{
		audioSource.volume = value;
	}

	public void OnEnable()
	{
		// Rerolls until the pick differs from the previous track, unless there is only one clip;
		// the list must not be empty.
		var index = UnityEngine.Random.Range(0, audioClips.Count);
		while (_lastIndex == index && audioClips.Count > 1)
		{
			index = UnityEngine.Random.Range(0, audioClips.Count);
		}

		_lastIndex = index;
		audioSource.clip = audioClips[index];
		audioSource.Play();
	}
}
