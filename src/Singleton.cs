using UnityEngine;

/// <summary>
/// シングルトンの基底クラス
/// GetInstance は生きているインスタンス、シーン上のもの、無ければ新しい GameObject に付けたものを返す
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance = null;	//!< インスタンス

	public static T GetInstance()
	{
		if (m_Instance == null) {
			m_Instance = FindObjectOfType<T>();
		}
		if (m_Instance == null) {
			m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
		}
		return m_Instance;
	}

	protected virtual void Awake()
	{
		// 破棄済みのインスタンスは無いものとして扱う
		if (m_Instance == null) {
			m_Instance = this as T;
		}
	}

	//! シーンをまたいで保持
	protected void DontDestroyOnLoad()
	{
		DontDestroyOnLoad(gameObject);
	}
}
