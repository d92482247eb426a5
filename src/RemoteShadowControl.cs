/*
 * Every frame, copies m_OffsetX to the shadow's offsetPosX, so a change shows on the next frame.
 */
using UnityEngine;

public class RemoteShadowControl : MonoBehaviour 
{

	public ShadowBehavior m_RemoteShadow;

	public float m_OffsetX;

	void Update () 
	{
		m_RemoteShadow.offsetPosX = m_OffsetX;

	}

}
