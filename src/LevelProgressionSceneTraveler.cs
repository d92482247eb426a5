using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static holder carrying the chosen level and its data across the additive scene load.
/// </summary>
public static class LevelProgressionSceneTraveler
{
	private static MainMenu.Level _level;
	public static MainMenu.Level Level { get { return _level; } }

	private static DataManager.LevelData _levelData;
	public static DataManager.LevelData LevelData { get { return _levelData; } }


	public static void Set(MainMenu.Level level, DataManager.LevelData levelData)
	{
		_level = level;
		_levelData = levelData;
	}

	public static void Reset()
	{
		_level = null;
		_levelData = null;
	}
	/// <summary>If there is no level reached set, it returns true, because it is used to check the inclusion of a trial in the level.</summary>
	public static bool IsLevelReached(int level)
	{
		if (Level != null)
		{
			return Level.levelId >= level;
		}
		else
		{
			return true;
		}
	}
}
