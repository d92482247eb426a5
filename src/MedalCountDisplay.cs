/*
 * Shows a zone's gold medal count over its level total. When that zone's gold count has grown
 * since the last update, it plays a halo and text animation.
 */
using System.Collections;
using MainMenu;
using UnityEngine;
using UnityEngine.UI;

public class MedalCountDisplay : MonoBehaviour
{
	public LevelManager levelManager;
	public Animator halo;
	public Animator text;
	public Text textCount;

	/// <summary>
	/// Last seen gold count per zoneId, so zoneIds must be 0 to 7.
	/// </summary>
	private int[] _lastCount = new int[8];

	public void UpdateCount(int zoneId, bool init = false)
	{
		int goldCount = DataManager.GetGoldMedalCountByZone(zoneId);
		int totalCount = DataManager.GetTotalLevelCountByZone(zoneId);

		// When init is true, the count is only recorded as the new baseline and no animation
		// plays.
		if (goldCount > _lastCount[zoneId] && init == false)
		{
			// The coroutine runs on levelManager because this object may be inactive, and Unity
			// can't start a coroutine on an inactive object; it waits until this object is active,
			// then a further 0.25 unscaled seconds.
			levelManager.StartCoroutine(WaitForEnable());
		}

		textCount.text = goldCount + " / " + totalCount;

		_lastCount[zoneId] = goldCount;
	}

	private IEnumerator WaitForEnable()
	{
		yield return new WaitUntil(() => gameObject.activeInHierarchy);
		yield return new WaitForSecondsRealtime(0.25f);

		halo.SetTrigger("trigger");
		text.SetTrigger("trigger");
	}
}
