/*
 * Binds a slider to the music or effects volume: Awake loads the stored value, later changes write
 * it back, and effects changes play a sample at the new volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeUI : MonoBehaviour
{
    public enum VolumeType
    {
        Music,
        FX
    }

    public Slider slider;
    public VolumeType volumeType;
    public AudioSource audioSource;

    private bool _setup;

    public void Awake()
    {
        // Setting slider.value raises the slider's change event; while _setup is false, any
        // OnValueChanged call is ignored, so loading writes nothing back and plays no sound.
        _setup = false;
        switch (volumeType)
        {
            case VolumeType.Music: slider.value = Volume.MusicVolume; break;
            case VolumeType.FX: slider.value = Volume.FXVolume; break;
        }
        _setup = true;
    }

    public void OnValueChanged(float value)
    {
        if (! _setup) return;

        switch (volumeType)
        {
            case VolumeType.Music: Volume.MusicVolume = value; break;
            case VolumeType.FX:
                audioSource.volume = value;
                audioSource.Play();
                Volume.FXVolume = value; break;
        }
    }
}
