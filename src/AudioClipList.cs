using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The clips the random-sound tasks pick from.
/// </summary>
public class AudioClipList : MonoBehaviour
{
    public List<AudioClip> audioClips = new List<AudioClip>();
}
