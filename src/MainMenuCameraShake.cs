/*
 * Wraps an Animation that shakes the menu camera. The last instance to run Awake becomes the
 * static instance. Shake plays the animation unless no instance exists or it is already playing,
 * and the camera reads IsPlaying to add the animated offset.
 */
using UnityEngine;

public class MainMenuCameraShake : MonoBehaviour
{
    public static MainMenuCameraShake _instance;
    private Animation _animation;

    public bool IsPlaying
    {
        get { return _animation.isPlaying; }
    }

    public void Awake()
    {
        _instance = this;
        _animation = GetComponent<Animation>();
    }

    public static void Shake()
    {
        if (_instance == null) {
            return;
        }

         if (_instance._animation.isPlaying)
        {
            return;
        }

        _instance._animation.Play();
    }
}
