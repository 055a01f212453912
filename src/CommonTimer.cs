/// <summary>
/// GameTime.deltaTime で進むタイマー（生成直後は終了扱い）
/// </summary>
public class CommonTimer
{
	private float m_Sec = 0.0f;	//!< 設定時間
	private float m_Now = 0.0f;	//!< 経過時間

	public void Init(float sec)
	{
		m_Sec = sec;
		m_Now = 0.0f;
	}

	//! 更新（終了したら true）
	public bool Update()
	{
		if (!IsEnd()) {
			m_Now += GameTime.deltaTime;
		}
		return IsEnd();
	}

	public bool IsEnd()
	{
		return m_Now >= m_Sec;
	}

	//! 0 → 1
	public float GetNrmSec()
	{
		if (m_Sec <= 0.0f) {
			return 1.0f;
		}
		return UnityEngine.Mathf.Clamp01(m_Now / m_Sec);
	}

	//! 1 → 0
	public float GetInvNrmSec()
	{
		return 1.0f - GetNrmSec();
	}
}
