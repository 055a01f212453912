/*
 * Plays one background track from Resources/Sound/BGM on a single AudioSource and fades the
 * current track out before the next one starts. Play loads the clip named by the master database;
 * if a track is still playing it arms m_Timer instead. UpdateFade then lowers the volume each
 * frame, and when the timer ends it stops the source and plays m_NextClip.
 */
using UnityEngine;

public class SoundBGMPlayer : MonoBehaviour
{
	private AudioSource m_AudioSource;

	private AudioClip m_NextClip;
	public float volume { get; set; }
	public bool loop { get; set; }

	private CommonTimer m_Timer;
	public const float FADE_SEC = 0.1f;

	void Awake()
	{
		m_AudioSource = gameObject.AddComponent<AudioSource>();
        m_AudioSource.loop = true;
        m_NextClip = null;
		m_Timer = new CommonTimer();

		volume = 1.0f;
		loop = true;
    }

	/*! @brief 毎フレーム動作
	*/
	void Update()
	{
		UpdateFade();
	}

	public bool Play(string tag)
	{
		// m_NextClip stays set after a clip starts, so a second Play is refused until Stop clears
		// it.
		if (m_NextClip != null) {
			return false;
		}

		string bgmName = MasterDBManager.GetSoundBGMFileName (tag);
		m_NextClip = Resources.Load("Sound/BGM/" + bgmName) as AudioClip;
		if (Play_ (m_NextClip)){
		} else if (m_Timer.IsEnd ()) {
			m_Timer.Init (FADE_SEC);
		}
		return true;
	}

	public void Stop(float sec)
	{
		// With m_NextClip cleared, a running or newly started fade ends in silence. A fade already
		// under way keeps its own length.
		m_NextClip = null;
		if (sec <= 0.0f) {
			m_AudioSource.Stop ();
		}else if (m_Timer.IsEnd ()) {
			m_Timer.Init (sec);
		}
	}

	//フェード
	private void UpdateFade()
	{
		if (m_Timer.IsEnd ()) {
			return;
		}

		m_Timer.Update ();

		// When muted (volume 0), the fade leaves the source volume alone.
		if (volume != 0.0f) {
			m_AudioSource.volume = m_Timer.GetInvNrmSec ();
		}

		if (m_Timer.IsEnd ()) {
			m_AudioSource.Stop ();
			Play_ (m_NextClip);
		}
	}

	private bool Play_(AudioClip clip)
	{
		if (m_AudioSource.isPlaying) {
			return false;
		}

		if (clip == null)
			return false;

		m_AudioSource.clip = clip;
		m_AudioSource.volume = volume;
		m_AudioSource.loop = loop;
		m_AudioSource.Play();
		return true;
	}
	public void SetVolume(float _volume) {
		m_AudioSource.volume = _volume;
	}
}
