/*
 * Generic base that gives each subclass one shared instance. On first access to instance it is
 * found in the scene or, failing that, created on a new game object.
 */
using UnityEngine;

//Singleton
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	#region Members
	protected static T m_Instance;
	public bool dontDestroy;
	#endregion

	#region Constructors
	protected Singleton()
	{
	}
	#endregion

	#region Unity methods
	protected virtual void Awake()
	{
		// dontDestroy keeps this object alive across scene loads.
		if (dontDestroy)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
	#endregion

	#region Properties
	public static T instance
	{
		get
		{
			// The lookup runs only while nothing is cached; a destroyed instance compares equal to
			// null in Unity, so it is searched for again.
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if (m_Instance == null)
				{
					var go = new GameObject("_Singleton_<" + typeof (T) + ">");
					m_Instance = go.AddComponent<T>();
				}
			}
			return m_Instance;
		}
	}
	#endregion
}
