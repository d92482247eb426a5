/*
 * Runs a scripted gameplay sequence. Starting and stopping it set the animator's cinematic flag
 * and the camera's cinematic mode, and switch the player's MaxSpeedZ between its editor and mobile
 * values. The Move methods set a constant input vector, and Roll simulates a double press of the
 * Roll button.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class GameplayCinematic : MonoBehaviour
{
    [SerializeField] private Animator m_CinematicAnimator;
    [SerializeField] private PlayerMovementGesture m_MovementGesture;

    private void Awake()
    {
        // The movement gesture stays disabled from Awake until StopCinematic enables it again, so
        // it is off for the whole sequence.
        m_MovementGesture.gameObject.SetActive(false);
    }

    public void StartCinematic()
    {
        m_CinematicAnimator.SetBool("cinematic", true);
        CameraManager.instance.IsCinematicMode = true;

        Player.Current.controllableCharacter.MaxSpeedZ = Player.Current.controllableCharacter.MaxSpeedZEditor;
    }

    public void StopCinematic()
    {
        m_CinematicAnimator.SetBool("cinematic", false);
        CameraManager.instance.IsCinematicMode = false;
        m_MovementGesture.gameObject.SetActive(true);

        Player.Current.controllableCharacter.MaxSpeedZ = Player.Current.controllableCharacter.MaxSpeedZMobile;
    }

    /// <summary>
    /// Each Move sets x to 1 and y to 1, 0 or -1; nothing here resets constantInput, so the vector
    /// persists until another Move call replaces it.
    /// </summary>
    public void MoveUp()
    {
        Player.Current.userControl.constantInput = new Vector2(1, 1);
    }

    public void MoveStraight()
    {
        Player.Current.userControl.constantInput = new Vector2(1, 0);
    }

    public void MoveDown()
    {
        Player.Current.userControl.constantInput = new Vector2(1, -1);
    }

    public void Roll()
    {
        StartCoroutine(DoubleClickButton("Roll"));
    }

    private IEnumerator PressButton(string aButtonName, float aDuration)
    {
        CrossPlatformInputManager.SetButtonDown(aButtonName);

        yield return new WaitForSeconds(aDuration);

        CrossPlatformInputManager.SetButtonUp(aButtonName);
    }

    /// <summary>
    /// Down, up, down, up with 0.05 s waits, about 0.15 s in all, so code polling the button sees
    /// two presses in quick succession.
    /// </summary>
    private IEnumerator DoubleClickButton(string aButtonName)
    {
        CrossPlatformInputManager.SetButtonDown(aButtonName);

        yield return new WaitForSeconds(0.05f);

        CrossPlatformInputManager.SetButtonUp(aButtonName);

        yield return new WaitForSeconds(0.05f);

        CrossPlatformInputManager.SetButtonDown(aButtonName);

        yield return new WaitForSeconds(0.05f);

        CrossPlatformInputManager.SetButtonUp(aButtonName);
    }
}
