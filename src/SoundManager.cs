/*
 * Persistent singleton that fronts one SE player and one BGM player on the same object through
 * static calls. Awake keeps it across scene loads and caches both players, and Start applies the
 * saved volume to both.
 */
using UnityEngine;

[RequireComponent(typeof(SoundSEPlayer))]
[RequireComponent(typeof(SoundBGMPlayer))]
public class SoundManager : Singleton<SoundManager>
{
	private SoundSEPlayer m_SEPlayer;
	private SoundBGMPlayer m_BGMPlayer;

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad();
		m_SEPlayer = gameObject.GetComponent<SoundSEPlayer>();
		m_BGMPlayer = gameObject.GetComponent<SoundBGMPlayer>();
	}

	/*! @brief 処理開始
	*/
	private void Start()
	{
		SaveData save = SaveDataManager.GetSaveData ();
		SetVolume (save.volume);
	}

	public static void PlaySE(string tag)
	{
		SoundManager sm = GetInstance();
		sm.m_SEPlayer.Play(tag);
	}

	public static void PlaySEOneShot(string tag)
	{
		SoundManager sm = GetInstance();
		sm.m_SEPlayer.PlayOneShot(tag);
	}

	public static void StopSE()
	{
		SoundManager sm = GetInstance();
		sm.m_SEPlayer.StopAll();
	}

	public static void PlayBGM(string tag, bool loop = true)
	{
		SoundManager sm = GetInstance();
		sm.m_BGMPlayer.loop = loop;
		sm.m_BGMPlayer.Play(tag);
	}

	public static void StopBGM(float sec = SoundBGMPlayer.FADE_SEC)
	{
		SoundManager sm = GetInstance();
		sm.m_BGMPlayer.Stop(sec);
	}

	/// <summary>
	/// Both the volume properties and the live sources are set. The properties are used when sounds
	/// start later, and the sources change what is already playing.
	/// </summary>
	public static void SetVolume(float volume) {
		SoundManager sm = GetInstance ();
		sm.m_SEPlayer.volume = volume;
		sm.m_BGMPlayer.volume = volume;
		sm.m_SEPlayer.SetVolume (volume);
		sm.m_BGMPlayer.SetVolume (volume);
	}
	public static float GetVolume() {
		SoundManager sm = GetInstance ();
		// SE and BGM volumes are always set together here, so the SE value stands for both.
		return sm.m_SEPlayer.volume;
	}
}
