/*
 * Reveals a UI text one letter at a time. Awake stores the full text and starts a coroutine that
 * shows one more character per step until the whole string is shown.
 */
using UnityEngine;
using System.Collections;

public class LetterSpawning : MonoBehaviour
{

    public UnityEngine.UI.Text text;

    public float delayBetweenLetters;

    private string _baseText;
    private int _count;
    // Use this for initialization
    public void Awake()
    {
        _baseText = text.text;
        _count = 0;
        StartCoroutine(Spawning());
    }

    private IEnumerator Spawning()
    {
        while (_count != _baseText.Length)
        {
            _count++;
            text.text = _baseText.Substring(0, _count);
            // The realtime wait keeps the reveal going while time scale is 0.
            yield return new WaitForSecondsRealtime(delayBetweenLetters);
        }
    }

}
