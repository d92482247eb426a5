/*
 * Sets up the victory screen from the finishing time. It picks a gold, silver or bronze medal
 * sprite, or the no-medal text, from the level's three target times, and shows the next target to
 * beat. It keeps level, betterMedal and unlockedNewLevel, which LevelManager.OnContinueVictoryCo
 * reads to choose the map animations. It also refills LevelProgressionSceneTraveler with the level
 * and its data.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class LevelVictoryPanel : MonoBehaviour
{
	[HideInInspector]
	public MainMenu.Level level;
	public Button continueButton;
	public Button continueEndBdButton;

	[Range(1, 10)]
	public float animationSpeed;

	public Sprite orMedal;
	public Sprite argentMedal;
	public Sprite bronzeMedal;
	public GameObject noMedalText;
	public GameObject medal;
	public Text medalText;
	public Image medalImage;
	public bool betterMedal;
	public bool unlockedNewLevel;
	public Text timeGold;
	public Text timeSilver;
	public Text timeText;
	public Text bestTimeText;

	public Image goldMedalParticles;
	public AudioSource goldBurstSound;

	public void UpdateData(MainMenu.Level level, DataManager.LevelData data, float time, bool betterMedal, bool unlockedNewLevel)
	{
		this.level = level;
		this.betterMedal = betterMedal;
		this.unlockedNewLevel = unlockedNewLevel;

		LevelProgressionSceneTraveler.Set(level, data);

		noMedalText.gameObject.SetActive(false);
		medal.gameObject.SetActive(false);

		bestTimeText.text = data.BestTime.ToString("0.00") + " s";

		// The thresholds are inclusive and checked from the tightest down. With targets of 30, 45
		// and 60 s, a time of 40 earns silver and shows 30.00 s as the gold target, while a time
		// of 50 earns bronze and shows 45.00 s.
		if (time <= level.timeThreeStar)
		{
			goldMedalParticles.gameObject.SetActive(true);
			goldBurstSound.enabled = true;
			medal.gameObject.SetActive(true);
			medalImage.sprite = orMedal;
			medalText.text = time.ToString("0.00") + " s";
			timeText.text = level.timeThreeStar.ToString("0.00") + " s";
			timeGold.gameObject.SetActive(true);
			timeSilver.gameObject.SetActive(false);

		}
		else if (time <= level.timeTwoStar)
		{
			goldMedalParticles.gameObject.SetActive(false);
			goldBurstSound.enabled = false;
			medal.gameObject.SetActive(true);
			medalImage.sprite = argentMedal;
			medalText.text = time.ToString("0.00") + " s";
			timeText.text = level.timeThreeStar.ToString("0.00") + " s";
			timeGold.gameObject.SetActive(true);
			timeSilver.gameObject.SetActive(false);
		}
		else if (time <= level.timeOneStar)
		{
			goldMedalParticles.gameObject.SetActive(false);
			goldBurstSound.enabled = false;
			medal.gameObject.SetActive(true);
			medalImage.sprite = bronzeMedal;
			medalText.text = time.ToString("0.00") + " s";
			timeText.text = level.timeTwoStar.ToString("0.00") + " s";
			timeGold.gameObject.SetActive(false);
			timeSilver.gameObject.SetActive(true);
		}
		else
		{
			// The time is slower than the one-star target, so only the no-medal text appears; both
			// the medal and noMedalText were hidden above.
			goldMedalParticles.gameObject.SetActive(false);
			goldBurstSound.enabled = false;
			noMedalText.gameObject.SetActive(true);
		}
	}
}
