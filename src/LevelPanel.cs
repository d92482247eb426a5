/*
 * Fills the level-detail panel for one map level with its localized name, its three star target
 * times and its saved best time, and brightens the star images whose target the best time beats.
 * It also stores the level and its saved data in LevelProgressionSceneTraveler, and
 * LevelManager.OnStartRunning later loads the scene of levelPanel.level.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class LevelPanel : MonoBehaviour
{
	[HideInInspector]
	public MainMenu.Level level;

	[Serializable]
	public struct LevelInfo
	{
		public Image image;
		public Text text;
	}

	public Text levelName;
	public Text bestTime;
	public GameObject bestTimeContainer;
	public LevelInfo[] levelInfo;

	public void UpdateData(MainMenu.Level level)
	{
		this.level = level;

		levelName.text = Localization.Get(level.levelNameKey
											, "Warning: not localized text found for the key " + level.levelNameKey);

		DataManager.LevelData data = DataManager.GetLevelData(level.levelId);

		LevelProgressionSceneTraveler.Set(level, data);

		levelInfo[0].text.text = level.timeOneStar + "s";
		levelInfo[1].text.text = level.timeTwoStar + "s";
		levelInfo[2].text.text = level.timeThreeStar + "s";

		levelInfo[0].image.color = new Color(1f, 1f, 1f, 0.6f);
		levelInfo[1].image.color = new Color(1f, 1f, 1f, 0.6f);
		levelInfo[2].image.color = new Color(1f, 1f, 1f, 0.6f);
		levelInfo[3].image.color = new Color(1f, 1f, 1f, 0.6f);

		bestTimeContainer.SetActive(true);

		// A best time equal to float.MaxValue is shown as no recorded time.
		if (Mathf.Approximately(data.BestTime, float.MaxValue))
		{
			bestTime.text = "---";
		}
		else
		{
			bestTime.text = data.BestTime.ToString("0.00") + " s";
		}

		// These comparisons are strict: with a three-star target of 30, a best time of exactly
		// 30.00 leaves that star dimmed.
		if (data.BestTime < level.timeThreeStar)
		{
			levelInfo[2].image.color = Color.white;
		}
		if (data.BestTime < level.timeTwoStar)
		{
			levelInfo[1].image.color = Color.white;
		}
		if (data.BestTime < level.timeOneStar)
		{
			levelInfo[0].image.color = Color.white;
		}
	}
}
