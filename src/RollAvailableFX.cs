/*
 * Fires the Animator's "refresh" trigger each time the character control raises onRollAvailable.
 * The Animator must be on this same object.
 */
using UnityEngine;

public class RollAvailableFX : MonoBehaviour {

    public CharacterUserControl characterUserControl;

    private Animator _animator;

    public void Awake()
    {
        _animator = GetComponent<Animator>();

        characterUserControl.onRollAvailable += OnRollAvailable;
    }

    private void OnRollAvailable()
    {
        _animator.SetTrigger("refresh");
    }
}
