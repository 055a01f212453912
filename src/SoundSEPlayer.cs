/*
 * Plays sound effects on a pool of 16 AudioSources plus one extra source for overlapping
 * one-shots. Play restarts a source that is already playing the same clip, and otherwise takes the
 * first idle source. If all 16 are busy with other clips, the effect is dropped.
 */
using UnityEngine;

public class SoundSEPlayer : MonoBehaviour
{
	private const int SRC_NUM = 16;
	private AudioSource[] m_AudioSource;
	private AudioSource m_AudioSourceOneShot;

	public float volume { get; set; }

	void Awake()
	{
		m_AudioSource = new AudioSource[SRC_NUM];
		for (int i = 0; i < SRC_NUM; ++i) {
			m_AudioSource [i] = gameObject.AddComponent<AudioSource>();
        	m_AudioSource [i].loop = false;
		}
		m_AudioSourceOneShot = gameObject.AddComponent<AudioSource>();
		m_AudioSourceOneShot.loop = false;
    }
	/*! @brief 再生
	*/
	public void Play(string tag)
	{
		string seName = MasterDBManager.GetSoundSEFileName (tag);
		AudioClip clip = Resources.Load ("Sound/SE/" + seName) as AudioClip;

		//同じサウンドを鳴らしている場合は上書き
		for(int i = 0; i < SRC_NUM; ++i) {
			AudioSource src = m_AudioSource [i];
			if (!src.isPlaying) {
				continue;
			}
			if (src.clip != clip) {
				continue;
			}
			// Restarting the same clip instead of layering it keeps repeated triggers from
			// stacking; for example, three quick SE_SWITCH calls use one source.
			src.volume = volume;
			src.Stop ();
			src.Play ();
			return;
		}

		//空いてるサウンドを鳴らす
		for (int i = 0; i < SRC_NUM; ++i) {
			AudioSource src = m_AudioSource [i];
			if (src.isPlaying) {
				continue;
			}
			src.clip = clip;
			src.volume = volume;
			src.Play ();
			return;
		}
	}

	public void PlayOneShot(string tag)
	{
		string seName = MasterDBManager.GetSoundSEFileName (tag);
		AudioClip clip = Resources.Load ("Sound/SE/" + seName) as AudioClip;

		// PlayOneShot layers sounds on this one source without taking a pool slot, and volume
		// scales each shot.
		m_AudioSourceOneShot.PlayOneShot (clip, volume);
	}

	/*! @brief 全て停止
	*/
	public void StopAll()
	{
		for(int i = 0; i < SRC_NUM; ++i) {
			m_AudioSource [i].Stop ();
		}
		m_AudioSourceOneShot.Stop ();
	}

	public void SetVolume(float _volume) {
		// Changes only the sources; the volume property that Play applies is set separately by
		// SoundManager.
		for(int i = 0; i < SRC_NUM; ++i) {
			m_AudioSource [i].volume = _volume;
		}
		m_AudioSourceOneShot.volume = _volume;
	}
}
