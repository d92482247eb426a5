using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows speech bubbles above enemies. One bubble object per BubbleEnemyType (the first serves
/// types without their own); each holds a Text and stays hidden until requested.
/// </summary>
public class BubbleManager : MonoBehaviour
{
    private static BubbleManager s_Instance;

    [SerializeField]
    private GameObject[] m_Bubbles = new GameObject[0];

    [SerializeField]
    private float m_Duration = 2f;

    private void Awake()
    {
        s_Instance = this;
        for (int i = 0; i < m_Bubbles.Length; i++)
        {
            m_Bubbles[i].SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }

    /// <summary>
    /// Shows the item after settings.delay, following the anchor for the bubble's duration. Does
    /// nothing without a BubbleManager in the scene.
    /// </summary>
    public static void RequestBubble(BubbleItem item, BubbleSettings settings)
    {
        if (s_Instance != null)
        {
            s_Instance.StartCoroutine(s_Instance.ShowBubble(item, settings));
        }
    }

    private IEnumerator ShowBubble(BubbleItem item, BubbleSettings settings)
    {
        yield return new WaitForSeconds(settings.delay);
        int index = (int)settings.type < m_Bubbles.Length ? (int)settings.type : 0;
        GameObject bubble = m_Bubbles[index];
        bubble.SetActive(true);
        Text text = bubble.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = Localization.Get(item.textKey, item.textKey);
        }
        float endTime = Time.time + m_Duration;
        while (Time.time < endTime && settings.anchor != null)
        {
            bubble.transform.position = settings.anchor.position + settings.offset;
            yield return null;
        }
        bubble.SetActive(false);
    }
}
