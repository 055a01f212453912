/*
 * Builds the record screen. On Awake it spawns the window prefab and fills three scrolling lists:
 * 37 record rows, one row per achievement and one row per ranking slot. It then shows the record
 * tab. Button clicks from the window's UISetupObject pass through OnClick to OnClickRecord. That
 * handler shows one list, hides the others, swaps the tab sprites and points the single ScrollRect
 * at the matching container. Ranking rows share the achievement container, so the active flags
 * alone decide which of those two lists is visible. The window destroys itself on a "close" click
 * or the escape key.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUIRecordMain : MonoBehaviour
{

	[SerializeField]
	private GameObject m_SpriteResource = null; //!< スプライトリソース

	[SerializeField]
	private GameObject m_UIRecordPref = null; //!< プレハブ参照

	[SerializeField]
	private GameObject m_AchievePref = null;  //!< プレハブ参照

	[SerializeField]
	private GameObject m_RecordPref = null;   //!< プレハブ参照

	[SerializeField]
	private GameObject m_RankingPref = null;  //!< プレハブ参照


	/// <summary>
	/// Instantiated window; every Find path below is relative to it.
	/// </summary>
	private UISetupObject m_UIRecord = null;
	/// <summary>
	/// Handler that OnClick forwards to; Awake sets it to OnClickRecord, and clicks are dropped
	/// while it is null.
	/// </summary>
	private UnityEngine.Events.UnityAction<string> m_OnClick = null;
	private Image m_RecordBtn = null;         //!< レコードボタン画像
	private Image m_AchieveBtn = null;        //!< アチーブボタン画像
	private Image m_RankingBtn = null;        //!< ランキングボタン画像
	private ScrollRect m_ScrollRect = null;   //!< スクロールレクト
	private RectTransform m_RecordLink = null;  //!< レコードリンク
	private RectTransform m_AchieveLink = null; //!< アチーブリンク

	private GameObject[] m_Records = null;    //!< レコードオブジェクト
	private MainUIRecord[] m_UIRecords = null;//!< レコードUI
	private GameObject[] m_Achievements = null;//!< アチーブメントオブジェクト
	private GameObject[] m_Ranking = null;	//!< ランキングオブジェクト

	//--------------------------------------------------------------------------
	void Awake()
	{
		// Spawned before the tab switch at the end of Awake asks SpriteResourceMgr for tab
		// sprites.
		Util.Instantiate(m_SpriteResource, transform);

		m_UIRecord = Util.Instantiate(m_UIRecordPref, this.transform).GetComponent<UISetupObject>();
		m_UIRecord.SetOnClickButton( OnClick );
		m_OnClick = new UnityEngine.Events.UnityAction<string>(OnClickRecord);


		// These paths must match the window prefab's hierarchy.
		m_RecordLink = m_UIRecord.Find("null/window/winin/mask/listrec").GetComponent<RectTransform>();
		m_AchieveLink = m_UIRecord.Find("null/window/winin/mask/list").GetComponent<RectTransform>();
		m_RecordBtn = m_UIRecord.Find("null/window/Button00").GetComponent<Image>();
		m_AchieveBtn = m_UIRecord.Find("null/window/Button01").GetComponent<Image>();
		m_RankingBtn = m_UIRecord.Find("null/window/Button02").GetComponent<Image>();
		m_ScrollRect = m_UIRecord.Find("null/window/winin/mask").GetComponent<ScrollRect>();
		// SetData must run before OnClickRecord, because the tab switch toggles the row arrays
		// that SetData creates.
		SetData();
		// Opens on the record tab, which also plays the switch sound once when the screen opens.
		OnClickRecord( "record" );
	}

	//--------------------------------------------------------------------------
	void Update()
	{
		
		//escで閉じる
		if( GameInput.GetKeyEscape() )
		{
			// Destroying the root also removes every row spawned under it.
			Object.Destroy( this.gameObject );
		}
		
	}

	//--------------------------------------------------------------------------
	public void SetData()
	{
		//レコードスクロールデータ設定
		m_Records = new GameObject[ 37 ];
		// 37 rows are 8 fixed statistic rows (indices 0–7) plus 29 car rows (8–36);
		// SetRecordActive and SetRecordData rely on this same count.
		m_UIRecords = new MainUIRecord[ 37 ];
		for(int i = 0; i < 37; i++)
		{
			m_Records[ i ] = Util.Instantiate( m_RecordPref, m_RecordLink.gameObject.transform );
			m_UIRecords[ i ] = m_Records[ i ].AddComponent<MainUIRecord>();
		}
		// Rows get their content only after all 37 exist, since SetRecordData indexes across the
		// whole array.
		SetRecordData();

		//アチーブスクロールデータ設定
		m_Achievements = new GameObject[ GameDefain.ACHIEVE_NUM ];
		for(int i = 0; i < GameDefain.ACHIEVE_NUM; i++ )
		{
			m_Achievements[ i ] = Util.Instantiate( m_AchievePref, m_AchieveLink.gameObject.transform );
			// Each achievement row receives its index, from 0 to ACHIEVE_NUM - 1.
			MainUIAchieve achieve = m_Achievements[ i ].AddComponentOnce<MainUIAchieve>();
			achieve.SetAchieve( i );
		}

		//ランキングスクロールデータ設定
		m_Ranking = new GameObject[ GameDefain.SCORE_RANKING_MAX ];
		for(int i = 0; i < GameDefain.SCORE_RANKING_MAX; i++ )
		{
			// Ranking rows are parented to the achievement container, so the ranking tab scrolls
			// that same RectTransform.
			m_Ranking[ i ] = Util.Instantiate( m_RankingPref, m_AchieveLink.gameObject.transform );
			MainUIRecordRanking ranking = m_Ranking[ i ].AddComponentOnce<MainUIRecordRanking>();
			// Slot index is 0-based; the row itself displays i + 1.
			ranking.SetData( i );
		}
	}

	//--------------------------------------------------------------------------
	private void OnClick(string value)
	{
		// Clicks go through m_OnClick so the target can be swapped; a null handler drops the
		// click.
		if( m_OnClick != null ){ m_OnClick.Invoke( value ); }
	}

	//--------------------------------------------------------------------------
	private void OnClickRecord(string value)
	{
		// Plays for every button value, including unknown values that change nothing else.
		SoundManager.PlaySE("SE_SWITCH");

		if( value == "record" ) 
		{ 
			SetRecordActive( true );
			SetAchieveActive( false );
			SetRankingActive( false );
			// Sprite index 1 marks the selected tab and 0 the unselected ones.
			m_RecordBtn.sprite = SpriteResourceMgr.GetRecordTab( 1 );
			m_AchieveBtn.sprite = SpriteResourceMgr.GetRecordTab( 0 );
			m_RankingBtn.sprite = SpriteResourceMgr.GetRecordTab( 0 );
			// Retargeting the ScrollRect and zeroing anchoredPosition puts the newly shown list
			// back at its start.
			m_ScrollRect.content = m_RecordLink;
			m_RecordLink.anchoredPosition = Vector2.zero;
		}
		if( value == "achieve" )
		{ 
			SetRecordActive( false );
			SetAchieveActive( true );
			SetRankingActive( false );
			m_RecordBtn.sprite = SpriteResourceMgr.GetRecordTab( 0 );
			m_AchieveBtn.sprite = SpriteResourceMgr.GetRecordTab( 1 );
			m_RankingBtn.sprite = SpriteResourceMgr.GetRecordTab( 0 );
			m_ScrollRect.content = m_AchieveLink;
			m_AchieveLink.anchoredPosition = Vector2.zero;
		}
		if( value == "ranking" )
		{ 
			SetRecordActive( false );
			SetAchieveActive( false );
			SetRankingActive( true );
			m_RecordBtn.sprite = SpriteResourceMgr.GetRecordTab( 0 );
			m_AchieveBtn.sprite = SpriteResourceMgr.GetRecordTab( 0 );
			m_RankingBtn.sprite = SpriteResourceMgr.GetRecordTab( 1 );
			// Also uses the achievement container, since the ranking rows live there.
			m_ScrollRect.content = m_AchieveLink;
			m_AchieveLink.anchoredPosition = Vector2.zero;
		}
		if( value == "close" )
		{
			Object.Destroy( this.gameObject );
		}
	}

	//--------------------------------------------------------------------------
	private void SetRecordActive( bool flg )
	{
		// Must match the 37 rows created in SetData; a different count would index past the array
		// or leave rows untouched.
		for(int i = 0; i < 37; i++ )
		{
			m_Records[ i ].SetActive( flg );
		}
	}

	//--------------------------------------------------------------------------
	private void SetAchieveActive( bool flg )
	{
		for(int i = 0; i < GameDefain.ACHIEVE_NUM; i++ )
		{
			m_Achievements[ i ].SetActive( flg );
		}
	}

	//--------------------------------------------------------------------------
	private void SetRankingActive( bool flg )
	{
		for(int i = 0; i < GameDefain.SCORE_RANKING_MAX; i++ )
		{
			m_Ranking[ i ].SetActive( flg );
		}
	}

	//------------------------------------------------------------
	/*!
	 *@brief	レコードデータ設定
	 */
	//------------------------------------------------------------
	private void SetRecordData()
	{
		// In each call the second argument equals the row's own index.
		m_UIRecords[  0 ].SetData( MainUIRecord.eRecordType.Tip, 0 );		//持っているあぶらあげ
		m_UIRecords[  1 ].SetData( MainUIRecord.eRecordType.Play, 1 );		//プレイ回数
		m_UIRecords[  2 ].SetData( MainUIRecord.eRecordType.Combo, 2 );	//最大コンボ数
		m_UIRecords[  3 ].SetData( MainUIRecord.eRecordType.MaxScore, 3 );	//最大スコア
		m_UIRecords[  4 ].SetData( MainUIRecord.eRecordType.TotalScore, 4 );//トータルスコア
		m_UIRecords[  5 ].SetData( MainUIRecord.eRecordType.TotalOpenCar, 5 );//トータル撃破台数
		m_UIRecords[  6 ].SetData( MainUIRecord.eRecordType.Achieve, 6 );	//アチーブメント報酬受け取り数
		// Row 7 is a blank spacer between the statistics and the car rows.
		m_UIRecords[  7 ].SetData( MainUIRecord.eRecordType.None, 7 );		//空行

		// Car rows: i = 0 gives car id 1 at row 8, and i = 28 gives car id 29 at row 36.
		for(int i = 0; i < 29; i++ )
		{
			m_UIRecords[ i + 8 ].SetCarData( i + 1, i + 8 );
		}
	}
}
