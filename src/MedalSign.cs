/*
 * A sign that blocks the way until enough medals are earned. It shows how many more medals are
 * still needed, counting gold only or gold plus silver for a silver sign. It stays active while
 * the count is short or the locked level is not yet reached. Entering its trigger fades the sign,
 * both texts and the medal to transparent in unscaled time, then deactivates it. The count text
 * also refreshes whenever the gold medal count changes.
 */
using Tutorial;
using System.Collections;
using UnityEngine;

public class MedalSign : MonoBehaviour
{
    public enum MedalType
    {
        Silver,
        Gold
    }

    public ColliderTrigger colliderTrigger;
    public SpriteRenderer sign;
    public TextMesh textMesh;
    public TextMesh textMesh2;
    public SpriteRenderer medal;
    public float fadingDuration;
    public int requiredMedals;
    public int lockedLevelId;

    [SerializeField]
    private MedalType m_MedalType = MedalType.Gold;

    public void Awake()
    {
        colliderTrigger.onTriggerEnter += OnTrigger;
        StatsTracker.OnGoldMedalCountChangedEvent += UpdateText;
    }

    // The static event outlives the sign's scene.
    public void OnDestroy()
    {
        StatsTracker.OnGoldMedalCountChangedEvent -= UpdateText;
    }

    public void Start()
    {
        int medalCount = 0;

        if (m_MedalType == MedalType.Silver)
        {
            medalCount = MainMenu.LevelManager.Instance.Medals[2] + MainMenu.LevelManager.Instance.Medals[1];
        }
        else
        {
            medalCount = MainMenu.LevelManager.Instance.Medals[2];
        }

        // The remaining count never drops below zero. For example, 10 required with 12 earned
        // shows 0.
        var t = Mathf.Clamp(requiredMedals - medalCount, 0, int.MaxValue).ToString();
        textMesh.text = t;
        textMesh2.text = t;

        int levelMax = MainMenu.LevelManager.Instance.LevelMax;

        if (medalCount < requiredMedals || levelMax < lockedLevelId)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void OnTrigger()
    {
        StartCoroutine(Fading());
    }

    private IEnumerator Fading()
    {
        var startTime = Time.unscaledTime;

        while (sign.color.a != 0)
        {
            // t runs from 0 to 1 over fadingDuration real seconds, so alpha falls from 1 to 0
            // whatever the time scale. The loop ends once alpha is exactly 0.
            var t = Mathf.Clamp01((Time.unscaledTime - startTime) / fadingDuration);
            var a = Mathf.Clamp01(Mathf.Lerp(1, 0, t));
            var c = sign.color;
            c.a = a;
            sign.color = c;
            var c2 = textMesh.color;
            c2.a = a;
            textMesh.color = c2;
            var c3 = textMesh.color;
            c3.a = a;
            textMesh2.color = c3;
            medal.color = c;
            yield return null;
        }

        gameObject.SetActive(false);
    }

    private void UpdateText(int count)
    {
        // The event carries only the gold count, so silver signs add the stored count at index 1,
        // matching how Start counts them.
        if (m_MedalType == MedalType.Silver) count += DataManager.GetMedalsCount()[1];
        var t = Mathf.Clamp(requiredMedals - count, 0, int.MaxValue).ToString();
        textMesh.text = t;
        textMesh2.text = t;
    }
}
