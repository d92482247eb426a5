using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuMusics : MonoBehaviour
{
	public AudioSource audioSource;
	public List<AudioClip> audioClips;

	/// <summary>
	/// Static so the last pick survives scene reloads. This avoids playing the same track twice in
	/// a row when there is more than one clip.
	/// </summary>
	private static int _lastIndex = -1;

	public void Awake()
	{
		audioSource.volume = Volume.MusicVolume;
		// The lambda is never removed from the static event.
		Volume.onMusicVolumeChanged += value => audioSource.volume = value;
	}

	public void OnEnable()
	{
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
