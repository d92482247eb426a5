/*
 * When PlayFX is called, moves this object to a referenced transform's current position and
 * replays the effect from the start, unless time scale is 0. The object is placed once and does
 * not follow afterwards.
 */
using UnityEngine;

public class FxOnTransform : MonoBehaviour
{
	#region Inspector
	[SerializeField]
	private Transform m_Transform;
	[SerializeField]
	private ParticleSystem m_Fx;
	#endregion

	private Transform m_CacheTransform;

	#region Unity methods
	private void Awake()
	{
		m_CacheTransform = transform;
	}
	#endregion

	public void PlayFX()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}

		SetPosition(m_Transform.position);

		m_Fx.Clear();
		m_Fx.Play();
	}

	private void SetPosition(Vector3 position)
	{
		m_CacheTransform.position = position;
	}
}
