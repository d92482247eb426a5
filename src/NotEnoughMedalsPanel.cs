/*
 * Shows a panel with the required medal count as text when Show is called, and deactivates it
 * again on Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughMedalsPanel : MonoBehaviour
{
    public Animator animator;

    public Text requiredText;

    public void Show(int count)
    {
        gameObject.SetActive(true);
        requiredText.text = count.ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
