/*
 * Static music and effects volume settings, stored in PlayerPrefs and read only once into nullable
 * cache fields.
 */
using System;
using UnityEngine;

public static class Volume
{
    private const string MUSIC_VOLUME = "musicVolume";
    public static Action<float> onMusicVolumeChanged;

    private const string FX_VOLUME = "fxVolume";

    private static float? _musicVolume = null;

    public static float MusicVolume
    {
        get
        {
            if (_musicVolume == null)
                _musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME, 1);

            return (float) _musicVolume;
        }
        set
        {
            _musicVolume = value;
            // Writes through to PlayerPrefs at once. Only music notifies listeners; the effects
            // volume has no event.
            PlayerPrefs.SetFloat(MUSIC_VOLUME, value);

            if (onMusicVolumeChanged != null)
                onMusicVolumeChanged(value);
        }
    }

    private static float? _fxVolume = null;

    public static float FXVolume
    {
        get
        {
            if (_fxVolume == null)
                _fxVolume = PlayerPrefs.GetFloat(FX_VOLUME, 0.5f);

            return (float) _fxVolume;
        }
        set
        {
            _fxVolume = value;
            PlayerPrefs.SetFloat(FX_VOLUME, value);
        }
    }
}
