/*
 * Fills one achievement row. SetAchieve looks up the master entry for a zero-based index, sets the
 * localized title and text, and alternates the background by index. It then shows either a check
 * mark when the save data marks the achievement done, or a progress bar whose count and gauge
 * width come from GetCount. Awake caches the child widgets by name, so SetAchieve must run after
 * the object is created.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainUIAchieve : MonoBehaviour
{
	/// <summary>
	/// Gauge width in UI units at 100% progress.
	/// </summary>
	const float GAUGE_RANGE = 228.0f;
	
    private Image       m_Bg;           //!< 背景.
    private Image       m_Icon;         //!< アイコン.
    private Text        m_AchieveTitle; //!< 実績名.
    private Text        m_AchieveText;  //!< 実績内容.

    private Text        m_Count;        //!< カウント.
    private GameObject  m_Bar;          //!< ゲージ.
    private RectTransform   m_Gauge;    //!< ゲージ.
    private GameObject  m_Check;        //!< チェック.

	private void Awake()
	{
		m_Bg    = Util.Find( transform, "bg" ).gameObject.GetComponent<Image>();
		m_Icon  = Util.Find( transform, "icon" ).gameObject.GetComponent<Image>();
        m_AchieveTitle  = Util.Find( transform, "Text00" ).gameObject.GetComponent<Text>();
        m_AchieveText   = Util.Find( transform, "Text01" ).gameObject.GetComponent<Text>();

        m_Bar   = Util.Find( transform, "bar" ).gameObject;
        m_Gauge = Util.Find( transform, "gauge" ).gameObject.GetComponent<RectTransform>();
        m_Count = Util.Find( m_Bar.transform, "Text" ).gameObject.GetComponent<Text>();

        m_Check = Util.Find( transform, "check" ).gameObject;
   }

    //!< データ設定.
    public void SetAchieve( int id )
    {
		// The id is zero-based, while master and save entries use id + 1. Text keys use the master
		// achieveID padded to three digits, so 7 gives ACHIEVE_007_TITLE.
		AchievementMast mast = MasterDBManager.GetAchieveMast( id + 1 );
		
        m_AchieveTitle.text = MasterDBManager.GetLocalText( string.Format ("ACHIEVE_{0:D3}_TITLE",mast.achieveID ) );
        m_AchieveText.text = MasterDBManager.GetLocalText( string.Format ("ACHIEVE_{0:D3}_TEXT",mast.achieveID ) );

        // Backgrounds alternate between even and odd rows.
        m_Bg.sprite = SpriteResourceMgr.GetAchieveBg( id % 2 );
        m_Icon.gameObject.SetActive( false );

        //!< ゲージ含めデフォを設定.
        SaveData save = SaveDataManager.GetSaveData();

        if ( save.GetAchievement( id + 1 ) )
        {   //! 達成している.
            m_Bar.SetActive( false );
            m_Check.SetActive( true );
        }
        else
        {   //! 達成していない.
            m_Bar.SetActive( true );
            m_Check.SetActive( false );

            uint count = GetCount( mast );

            // Progress is clamped to the target, so overshoot shows as full. For example, 50 of
            // 200 prints "  50/ 200" in four-character fields and sizes the gauge to 228 × 50 /
            // 200 = 57.
            m_Count.text = string.Format( "{0,4}/{1,4}", Mathf.Clamp( count, 0, mast.count ), mast.count );

			m_Gauge.sizeDelta = new Vector2( GAUGE_RANGE * Mathf.Clamp( count, 0, mast.count ) / mast.count, m_Gauge.sizeDelta.y );
        }
        return;
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    /// <returns>The count.</returns>
    /// <param name="mast">Mast.</param>
    private uint GetCount( AchievementMast mast )
    {
        SaveData save = SaveDataManager.GetSaveData();

        uint result = 0;

        // mast.type selects the saved statistic; type 4 reads the per-car count for mast.param,
        // and unlisted types give 0.
        switch ( mast.type )
        {
        case 1:     result = (uint)( save.playCount );      break;
        case 2:     result = save.totalScore;               break;
        case 3:     result = save.maxScore;                 break;
        case 4:     result = save.GetCarCount( mast.param );break;
        case 5:     result = (uint)save.achieveCount;       break;
        case 6:     result = save.MaxCombo;                 break;
        case 7:     result = save.TotalOpenCar;             break;
        }

        return result;
    }
}
