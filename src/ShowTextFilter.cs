/*
 * Shows its target only when LevelId is the level right after the highest reached (with LevelMax
 * 4, only LevelId 5), re-checked on each enable.
 */
using UnityEngine;

public class ShowTextFilter : MonoBehaviour
{
	public int LevelId;
	public GameObject target;

	public void OnEnable()
	{
		if (MainMenu.LevelManager.Instance.LevelMax + 1 == LevelId)
		{
			target.SetActive(true);
		}
		else
		{
			target.SetActive(false);
		}
	}

}
