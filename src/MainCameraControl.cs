/*
 * Moves the camera each frame in one of two modes. Normal springs a shake offset back to the
 * position captured in Start. Miss slides x toward -6.5 over one second of GameTime. Shake sets
 * the spring's velocity, and ChangeMode switches the mode.
 */
using UnityEngine;

public class MainCameraControl : MonoBehaviour {
	private Vector3 m_ShakeOffset;
	private Vector3 m_ShakeOffsetVelocity;
	private Vector3 m_BasePosition;
	private Vector3 m_CurrPosition;
	private Vector3 m_TargetPosition;

	private float m_MissTimer;

	public enum eMode {
		Normal,
		Miss
	}
	private eMode m_Mode = eMode.Normal;
	void Start () {
		m_BasePosition = transform.position;
		m_ShakeOffset = Vector3.zero;
		m_ShakeOffsetVelocity = Vector3.zero;
	}
	void Update () {
		if(m_Mode == eMode.Normal) {
			UpdateShake();
			m_MissTimer = 0.0f;
		}
		else if(m_Mode == eMode.Miss) {
			UpdateMiss();
		}
	}

	public void ChangeMode(eMode mode)
	{
		m_Mode = mode;
	}

	public void Shake(Vector3 v) {
		// Only the direction of v matters: the velocity is 0.35 along it, and a zero vector gives
		// no shake.
		m_ShakeOffsetVelocity = v.normalized * 0.35f;
	}
	private void UpdateShake() {
		m_ShakeOffsetVelocity *= 0.8f;
		m_ShakeOffsetVelocity += (Vector3.zero - m_ShakeOffset) * 0.4f;
		m_ShakeOffset += m_ShakeOffsetVelocity;
		transform.position = m_BasePosition + m_ShakeOffset;
	}
	private void UpdateMiss() {
		m_MissTimer += GameTime.deltaTime;
		// Lerp clamps the timer to 1, so x reaches -6.5 after one second; at 0.5 s it is -3.25.
		// The slide starts from 0 rather than the current x, and the timer resets only while in
		// Normal mode.
		float x = Mathf.Lerp(0,-6.5f,m_MissTimer);
		Vector3 pos = transform.position;
		pos.x = x;

		transform.position = pos;
	}
}
