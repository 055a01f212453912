/*
 * Fills one row of the records list from saved statistics. SetData picks a statistic by record
 * type, and SetCarData shows one car's count. Both set a localized title keyed by the row index
 * and a background pattern from SetBg. Awake caches the background and two text widgets by child
 * name, so the setters must run after it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainUIRecord : MonoBehaviour
{
    /// <summary>
    /// OpenCar rows are shown through SetCarData.
    /// </summary>
    public enum eRecordType
    {
        None,           //!< 未実装.
        Play,           //!< プレイ回数.
        Tip,            //!< tip.
        Combo,          //!< combo.
        MaxScore,       //!< 最大得点.
        TotalScore,     //!< トータル得点.
        Achieve,        //!< 実績解除数.
        TotalOpenCar,   //!< 鉄道車両開けた数.
        OpenCar,        //!< 個別鉄道車両.
    }

    private Image       m_Bg;               //!< 背景.
    private Text        m_TitleTxt;         //!< タイトルテキスト.
    private Text        m_CountText;        //!< カウント.

    private void Awake()
    {
        m_Bg        = Util.Find( transform, "bg" ).gameObject.GetComponent<Image>();
        m_TitleTxt  = Util.Find( transform, "Text00" ).gameObject.GetComponent<Text>();
        m_CountText = Util.Find( transform, "Text01" ).gameObject.GetComponent<Text>();
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SetData( eRecordType type, int num )
    {

		switch ( type )
		{
			// None hides both texts and the background. Every other listed type writes its count,
			// a title key from num + 1 (num 0 gives RECORD_001_TITLE) and the row background.
			case eRecordType.None: 			SetOff();									SetBg( -1 ); break;
			case eRecordType.Play: 			SetPlay();		m_TitleTxt.text = MasterDBManager.GetLocalText( string.Format ("RECORD_{0:D3}_TITLE", num+1 ) );	SetBg( num ); break;
			case eRecordType.Tip: 			SetTip();		m_TitleTxt.text = MasterDBManager.GetLocalText( string.Format ("RECORD_{0:D3}_TITLE", num+1 ) );	SetBg( num ); break;
			case eRecordType.Combo: 		SetCombo();		m_TitleTxt.text = MasterDBManager.GetLocalText( string.Format ("RECORD_{0:D3}_TITLE", num+1 ) );	SetBg( num ); break;
			case eRecordType.MaxScore: 		SetMaxScore();	m_TitleTxt.text = MasterDBManager.GetLocalText( string.Format ("RECORD_{0:D3}_TITLE", num+1 ) );	SetBg( num ); break;
			case eRecordType.TotalScore: 	SetTotalScore();m_TitleTxt.text = MasterDBManager.GetLocalText( string.Format ("RECORD_{0:D3}_TITLE", num+1 ) );	SetBg( num ); break;
			case eRecordType.Achieve: 		SetAchieve();	m_TitleTxt.text = MasterDBManager.GetLocalText( string.Format ("RECORD_{0:D3}_TITLE", num+1 ) );	SetBg( num ); break;
			case eRecordType.TotalOpenCar: 	SetTotalOpenCar();m_TitleTxt.text = MasterDBManager.GetLocalText( string.Format ("RECORD_{0:D3}_TITLE", num+1 ) );SetBg( num ); break;
		}
    }

    /// <summary>
    /// carNum selects the car count; num is the row index used for the title and background.
    /// </summary>
    public void SetCarData(int carNum, int num)
    {
        SetCar(carNum);
        m_TitleTxt.text = MasterDBManager.GetLocalText(string.Format("RECORD_{0:D3}_TITLE", num + 1));
        SetBg(num);
    }

    private void SetBg( int num )
    {
        // Rows alternate in pairs: num 0–1 use background 0, 2–3 use background 1, 4–5 use
        // background 0 again, and so on. A negative num hides the background.
        if ( num < 0 ) { m_Bg.enabled = false; return; }

        if ( ( num % 4 ) < 2 )
        {
            m_Bg.sprite = SpriteResourceMgr.GetAchieveBg( 0 );
        }
        else
        {
            m_Bg.sprite = SpriteResourceMgr.GetAchieveBg( 1 );
        }
    }

	//!< プレイ回数.
    private void SetPlay()
    {
        SaveData save = SaveDataManager.GetSaveData();

        m_CountText.text = save.playCount.ToString();
    }

    //!< tip.
    private void SetTip()
    {
        SaveData save = SaveDataManager.GetSaveData();

        m_CountText.text = save.PlayerTip.ToString();
    }

    //!<  Combo.
    private void SetCombo()
    {
        SaveData save = SaveDataManager.GetSaveData();

        m_CountText.text = save.MaxCombo.ToString();
    }

    /// <summary>
    /// Sets the car.
    /// </summary>
    private void SetCar( int num )
    {
        SaveData save = SaveDataManager.GetSaveData();

        // Reads the saved open count for one car.
        m_CountText.text = save.GetCarCount( num ).ToString();
    }

    //!< 最大取得得点数.
    private void SetMaxScore()
    {
        SaveData save = SaveDataManager.GetSaveData();

        m_CountText.text = save.maxScore.ToString();
    }

    //!< 取得得点数.
    private void SetTotalScore()
    {
        SaveData save = SaveDataManager.GetSaveData();

        m_CountText.text = save.totalScore.ToString();
    }

    //!< 実績解除数.
    private void SetAchieve()
    {
        SaveData save = SaveDataManager.GetSaveData();

        m_CountText.text = save.achieveCount.ToString();
    }

    //!< 鉄道車両開けた数.
    private void SetTotalOpenCar()
    {
        SaveData save = SaveDataManager.GetSaveData();

        m_CountText.text = save.TotalOpenCar.ToString();
    }

    private void SetOff()
    {
        // Only the texts are hidden here; SetData's None case hides the background separately
        // through SetBg(-1).
        m_TitleTxt.enabled = false;
        m_CountText.enabled = false;
    }



}
