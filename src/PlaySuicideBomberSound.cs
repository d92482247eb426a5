/*
 * Detaches a GameObject from its parent, plays one random clip from its AudioClipList as a
 * one-shot, and destroys the object once that clip's length has passed. The cached components
 * follow the resolved GameObject and are fetched again only when it changes.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("GolemRage/AudioSource")]
[TaskDescription("Plays the audio clip for suicide bomber. Returns Success.")]
public class PlaySuicideBomberSound : Action
{
    [Tooltip("The GameObject that the task operates on. If null the task GameObject is used.")]
    public SharedGameObject targetGameObject;


    // cache the audio components
    private AudioSource audioSource;
    private AudioClipList audioClipList;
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
        if (audioSource == null || audioClipList == null)
        {
            Debug.LogWarning("AudioSource or audioClipList is null");
            return TaskStatus.Failure;
        }

        // Acts on prevGameObject, the object resolved in OnStart. Unparenting keeps it alive if
        // its former parent is destroyed first.
        prevGameObject.transform.SetParent(null);

        int nbClips = audioClipList.audioClips.Count;
        // Integer Random.Range excludes its upper bound, so the index always falls inside the
        // list.
        int playIndex = Random.Range(0, nbClips);

        AudioClip playClip = audioClipList.audioClips[playIndex];

        // PlayOneShot plays the clip without replacing the source's assigned clip.
        audioSource.PlayOneShot(playClip);
        // A delay equal to the clip length lets the one-shot finish before the object is removed.
        Object.Destroy(prevGameObject, playClip.length);

        return TaskStatus.Success;
    }

    public override void OnReset()
    {
        // Reset the publicly visible properties
        targetGameObject = null;
    }
}
