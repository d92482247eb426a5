/*
 * Picks a random clip from an AudioClipList on a GameObject and plays it through that object's
 * AudioSource after an optional delay. The components are fetched again only when the resolved
 * GameObject differs from the one seen last.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("GolemRage/AudioSource")]
[TaskDescription("Plays random audio clip. Returns Success.")]
public class PlayRandomSound : Action
{
    [Tooltip("The GameObject that the task operates on. If null the task GameObject is used.")]
    public SharedGameObject targetGameObject;

    [Tooltip("Delay time specified in seconds")]
    public SharedFloat delay = 0f;

    // cache the audio components
    private AudioSource audioSource;
    private AudioClipList audioClipList;
    /// <summary>
    /// The last resolved object, compared by reference to decide whether the cached components need
    /// fetching again.
    /// </summary>
    private GameObject prevGameObject;

    public override void OnStart()
    {
        var currentGameObject = GetDefaultGameObject(targetGameObject.Value);
        if (currentGameObject != prevGameObject)
        {
            audioSource = currentGameObject.GetComponent<AudioSource>();
            audioClipList = currentGameObject.GetComponent<AudioClipList>();
            prevGameObject = currentGameObject;
        }
    }

    public override TaskStatus OnUpdate()
    {
        // Missing components are logged and the task fails without playing anything.
        if (audioSource == null || audioClipList == null)
        {
            Debug.LogWarning("AudioSource or audioClipList is null");
            return TaskStatus.Failure;
        }

        int nbClips = audioClipList.audioClips.Count;
        // Integer Random.Range excludes its upper bound, so three clips give index 0, 1 or 2.
        int playIndex = Random.Range(0, nbClips);

        audioSource.clip = audioClipList.audioClips[playIndex];
        // Assigning the clip and calling PlayDelayed replaces whatever this source was playing.
        audioSource.PlayDelayed(delay.Value);

        return TaskStatus.Success;
    }

    /// <summary>
    /// Only the field is cleared; the cached components and prevGameObject stay.
    /// </summary>
    public override void OnReset()
    {
        // Reset the publicly visible properties
        targetGameObject = null;
    }
}
