/*
 * Fades a popup backdrop in and out, tracking its state so repeated Show or Hide calls don't fire
 * the animator trigger again.
 */
using UnityEngine;

public class PopupBackgroundFilter : MonoBehaviour
{
    [SerializeField] private Animator m_Animator;
    private bool m_IsShown;

    public void Show()
    {
        if (!m_IsShown)
        {
            m_Animator.SetTrigger("In");
            m_IsShown = true;
        }

    }

    public void Hide()
    {
        if (m_IsShown)
        {
            m_Animator.SetTrigger("Out");
            m_IsShown = false;
        }
    }
}
