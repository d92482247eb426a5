/*
 * Shows a trial win: UpdateData displays the level's three-star time and stores firstDone and
 * level, which LevelManager.OnContinueVictoryTrialsCo reads. The win effect and the background
 * filter are shown and hidden together with this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelVictoryPanelTrial : MonoBehaviour
{
	public Text timeText;

	public bool firstDone;

	public MainMenu.Level level;

	[SerializeField] private ParticleSystem m_WinTrialFX;
	[SerializeField] private Canvas m_BackgroundFilterCanvas;

	public void UpdateData(MainMenu.Level level, DataManager.LevelData data, float time, bool firstDone)
	{
		timeText.text = level.timeThreeStar.ToString("0.00") + " s";
		this.firstDone = firstDone;
		this.level = level;
	}

	public void OnEnable()
	{
		m_WinTrialFX.gameObject.SetActive(true);
		m_BackgroundFilterCanvas.gameObject.SetActive(true);
	}

	public void OnDisable()
	{
		m_WinTrialFX.gameObject.SetActive(false);
		m_BackgroundFilterCanvas.gameObject.SetActive(false);
	}
}
