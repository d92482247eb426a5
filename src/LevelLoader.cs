/*
 * When LoadLevel is called, loads the scene at the path "Scenes/" followed by levelToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour {
	
	public const string ScenesFolder = "Scenes";
	public string levelToLoad = string.Empty;

	public void LoadLevel () 
	{
		SceneManager.LoadScene(ScenesFolder + "/"+ levelToLoad);
	}
	
}
