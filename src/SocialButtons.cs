/*
 * Hooks two buttons to Unity's Social API so they open the platform's built-in leaderboard and
 * achievement screens.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SocialButtons : MonoBehaviour
{
    public Button leaderboardsButton;
    public Button achievementsButton;

    public void Awake()
    {
        leaderboardsButton.onClick.AddListener(OnLeaderboardsClicked);
        achievementsButton.onClick.AddListener(OnAchievementsClicked);
    }

	public void OnLeaderboardsClicked()
	{
	    Social.ShowLeaderboardUI();
	}

	public void OnAchievementsClicked()
	{
	    Social.ShowAchievementsUI();
	}
}
