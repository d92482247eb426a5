/*
 * Each time the object is enabled, plays the PlaySequentially parts one after another, waiting for
 * each part's Playing flag to clear, and repeats while loop is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{

    public List<PlaySequentially> parts;
    public bool loop;

    public void OnEnable()
    {
        StartCoroutine(Play());
    }

    public IEnumerator Play()
    {
        yield return new WaitForFixedUpdate();
        do
        {
            foreach (var part in parts)
            {
                part.Play();
                yield return new WaitUntil(() => !part.Playing);
            }
        } while (loop);
    }
}
