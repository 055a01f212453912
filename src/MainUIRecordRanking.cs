/*
 * Fills one ranking row from the save data. It shows the 1-based rank, the stored score (or a
 * blank for an empty slot), the stored timestamp and an alternating background.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUIRecordRanking : MonoBehaviour {

	private Image m_Bg = null;					//!< 背景画像
	private Text m_RankText = null;				//!< ランク順番テキスト
	private Text m_ScoreText = null;			//!< スコアテキスト
	private Text m_TimeStampText = null;		//!< タイムスタンプテキスト


	//--------------------------------------------------------------------------
	void Awake()
	{
		// Awake caches the row's child components so that SetData can run right after the
		// component is added.
		m_Bg = Util.Find(transform, "bg").gameObject.GetComponent<Image>();
		m_RankText = Util.Find(transform, "Text00").gameObject.GetComponent<Text>();
		m_ScoreText = Util.Find(transform, "Text01").gameObject.GetComponent<Text>();
		m_TimeStampText = Util.Find(transform, "Text02").gameObject.GetComponent<Text>();
	}

	//--------------------------------------------------------------------------
	public void SetData( int rank )
	{
		SaveData p_save = SaveDataManager.GetSaveData();
		m_RankText.text = ( rank + 1 ).ToString();
		// ulong.MaxValue marks an unused ranking slot, which is shown as an empty score.
		if(p_save.GetScore( rank ) != ulong.MaxValue)
			m_ScoreText.text = p_save.GetScore( rank ).ToString();
		else
			m_ScoreText.text = string.Empty;
		m_TimeStampText.text = p_save.GetDateTime( rank );

		// rank % 2 alternates the two backgrounds: ranks 0, 2 and 4 use 0, while ranks 1 and 3 use
		// 1.
		m_Bg.sprite = SpriteResourceMgr.GetAchieveBg( rank % 2 );
	}
}
