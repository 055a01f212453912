/*
 * Runs one round of the main game scene. Start builds the background, character, car, animal and
 * gallery managers and the on-screen UI from prefabs. It then hands control to an ActMode state
 * machine that Update steps every frame, alongside the background trees. The modes are Start (a
 * camera pan while the start UI plays), Play (timer, spawning, swings and misses), Continue (an
 * offer to spend a continue coin) and Result (stat checks, saving and the result screen). Taps in
 * Play go through CheckCollision to SuccessOpenCar, MissSwingOpenCar or SwingBuffalo, which update
 * the shared MainInfo and trigger sound, camera and UI effects. Other scripts reach this object as
 * a singleton through GetMainInfo, KeepCarSpaceSpeed and GetUIAchievePref.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainManager : Singleton<MainManager>
{
    [SerializeField]    private GameObject  m_CanvasObj;
    [SerializeField]    private Camera      m_CameraObj;                    //! カメラ.

    //!< プレハブ.
    [SerializeField]    private GameObject  m_CharPref;
    [SerializeField]    private GameObject  m_CarManagerPref;
    [SerializeField]    private GameObject  m_BGPref;
    [SerializeField]    private GameObject  m_UIStartPref;
    [SerializeField]    private GameObject  m_UITimerPref;
    [SerializeField]    private GameObject  m_UIScorePref;
    [SerializeField]    private GameObject  m_UIResultPref;
    [SerializeField]    private GameObject  m_UIRecordPref;
    [SerializeField]    private GameObject  m_AanimalManagerPref;
    [SerializeField]    private GameObject  m_GalleryControlPref;
    [SerializeField]    private GameObject  m_UIAchievePref;
    [SerializeField]    private GameObject  m_UIBalloon;
    /// <summary>
    /// Parent transform for every UI prefab this class instantiates at runtime: timer, score,
    /// combo, item icon, start, result, continue, balloon, record and shop panels.
    /// </summary>
    [SerializeField]    private GameObject  m_DispPanel;
    [SerializeField]    private GameObject  m_UIItemIconPre;
    [SerializeField]    private GameObject  m_UIContinuePref;
    [SerializeField]    private GameObject  m_UIComboPref;
	[SerializeField]    private GameObject  m_UIShopPref;

    //!< インスタンス.
    [SerializeField]    private MainInfo            m_MainInfo;
                        private MainCameraControl   m_MainCamera;
                        private MainUIStart         m_MainUIStart;
                        private MainUITimer         m_MainUITimer;
                        private MainUIScore         m_MainUIScore;
                        private MainBGTreeControl   m_MainTree;
                        private CarManager          m_CarManager;
                        private AnimalManager       m_AnimalManager;
                        private GalleryControl      m_GalleryControl;
                        private CharControl         m_CharControl;

    /// <summary>
    /// Used as the character's hit line by HitCar, HitLimousine and both MissCheck calls, and drawn
    /// as an editor gizmo.
    /// </summary>
    private float       m_CharX;        //!< charの座標X.
    /// <summary>
    /// The screen edges are measured once in Start, in world units, each pushed 1 unit outward;
    /// only the left edge is passed to the managers' per-frame updates.
    /// </summary>
    private float       m_CamMinX;      //!< カメラの左端座標.
    private float       m_CamMaxX;      //!< カメラの右端座標.

    //!< 演出用変数.
    private enum eMainMode
    {
        Start,  //!< 開始.
        Play,   //!< プレイ中.
		Continue, //!< Continue中
        Result, //!< リザルト.
    }

    /// <summary>
    /// State machine over eMainMode; ActExec is its callback and ChangeReq requests the next mode.
    /// </summary>
    private ActMode<eMainMode>  m_ActMode;
    /// <summary>
    /// Clock for the one-second camera pan in Start mode.
    /// </summary>
    private CommonTimer         m_Timer;
    /// <summary>
    /// m_CamPos and m_CamRot hold the camera pose at scene start, which is where the pan ends; the
    /// m_Begin pair is that pose shifted by the offsets below, which is where the pan starts.
    /// </summary>
    private Vector3     m_CamPos;
    private Vector3     m_BeginCamPos;
    private Quaternion  m_CamRot;
    private Quaternion  m_BeginCamRot;

    /// <summary>
    /// The pan starts 2 units along x from the resting camera position; the rotation offset is
    /// identity, so only the position moves.
    /// </summary>
    private static readonly Vector3     beginCamPosOfs  = new Vector3(2.0f, 0f, 0f);
    private static readonly Quaternion  beginCamRotOfs  = Quaternion.Euler(0f, 0f, 0f);

    //!< 次に出すのが車か動物がどうか.
    private eObjType    m_CreateObjType;
	/// <summary>
	/// The live continue dialog while in Continue mode; it is destroyed as soon as either answer is
	/// read.
	/// </summary>
	private MainUIContinue m_MainUIContinue;

    private MainUIResult    m_UIResult;

    /// <summary>
    /// Spawns the next wave into the car and animal managers and reports which kind it made.
    /// </summary>
    private RunObjCreateControl m_CreateControl;

    /// <summary>
    /// Eases a 0–1 value with a quadratic ease-out followed by smoothstep, keeping 0 → 0 and 1 → 1.
    /// For example, 0.5 becomes 0.75, then 3·0.5625 − 2·0.421875 = 0.84375, so the pan moves fast
    /// early and settles gently.
    /// </summary>
    private float ConvT( float t ) {
        t = 1.0f - Mathf.Pow( 1.0f-t, 2.0f );
        t = 3.0f * t * t - 2.0f * t * t * t;
        return t;
    }

    void Start()
    {
        GameObject bg = Util.Instantiate(m_BGPref, transform);

        // Places the background at minus the x of the "guspump" child's renderer centre, so that
        // child lines up with world x = 0 when the background was spawned at the origin.
        Vector3 ofs = Util.Find( bg.transform, "guspump" ).GetComponent<Renderer>().bounds.center;
        bg.transform.position = new Vector3( -ofs.x, 0.0f, 0.0f );

        m_MainTree = gameObject.AddComponent< MainBGTreeControl >();
        m_MainTree.Init(bg);

        m_MainCamera = m_CameraObj.GetComponent<MainCameraControl>();

        m_MainUITimer = Util.Instantiate(m_UITimerPref, m_DispPanel.transform).GetComponent<MainUITimer>();
        m_MainUIScore = Util.Instantiate(m_UIScorePref, m_DispPanel.transform).GetComponent<MainUIScore>();
        // The combo display reads MainInfo itself every frame, so no reference to it is kept.
        Util.Instantiate(m_UIComboPref, m_DispPanel.transform).AddComponent<MainUICombo>();

        // Character spawn pose at z = 1; Continue recreates the character at the same pose.
        m_CharControl   = Util.Instantiate(
                            m_CharPref,
                            new Vector3( 0.0f, 0.0f, 1.0f ),
                            Quaternion.identity,
                            transform ).GetComponent<CharControl>();
        m_CarManager    = Util.Instantiate( m_CarManagerPref, transform ).GetComponent<CarManager>();
        m_AnimalManager = Util.Instantiate( m_AanimalManagerPref, transform ).GetComponent<AnimalManager>();
        m_GalleryControl = Util.Instantiate( m_GalleryControlPref, transform ).GetComponent<GalleryControl>();

        UIItemIcon uiIcon = Util.Instantiate(m_UIItemIconPre, m_DispPanel.transform).GetComponent<UIItemIcon>();
        uiIcon.SetMode(UIItemIcon.eMode.Main);

        m_MainInfo  = new MainInfo();

        m_CharX = 0.0f;

        // Screen x 0 and Screen.width are unprojected using the camera's negated z as the depth,
        // then widened by 1 unit on each side.
        m_CamMinX   = m_CameraObj.ScreenToWorldPoint(
                        new Vector3( 0.0f, 0.0f, -m_CameraObj.transform.position.z ) ).x - 1.0f;
        m_CamMaxX   = m_CameraObj.ScreenToWorldPoint(
                        new Vector3( Screen.width, 0.0f, -m_CameraObj.transform.position.z ) ).x + 1.0f;

        // Shows the starting time gauge before Play begins counting.
        m_MainUITimer.UpdateTimer( m_MainInfo.GetSecRate() );


        m_Timer = new CommonTimer();

        // The pan goes from the shifted pose back to the camera's current scene pose.
        m_BeginCamPos = m_CameraObj.transform.position + beginCamPosOfs;
        m_BeginCamRot = m_CameraObj.transform.rotation * beginCamRotOfs;

        m_CamPos    = m_CameraObj.transform.position;
        m_CamRot    = m_CameraObj.transform.rotation;

        // Begins in Start mode, whose Init step creates the start panel and the hidden result
        // panel.
        m_ActMode   = new ActMode< eMainMode >(ActExec);
        m_ActMode.Init( eMainMode.Start );

        GameSceneManager.SetLoadSceneAsyncFadeIn( true );

        SoundManager.PlayBGM("BGM_MAIN", true);

        // Stays None until the first wave is created; CheckCollision treats any value other than
        // Car as the animal path.
        m_CreateObjType = eObjType.None;

        // Needs both managers, so it is built after they are instantiated.
        m_CreateControl = new RunObjCreateControl( m_CarManager, m_AnimalManager );

        // Both flags are declared further down; clearing them here starts the round in normal
        // swing mode.
        m_MoveResultFlg     = false;
        m_LimousineCutFlg   = false;
    }

    void Update()
    {
        // Runs the current mode's step; the trees are updated every frame regardless of mode.
        m_ActMode.Exec();

        m_MainTree.UpdateTree();
    }

    //!< フレーム.

    private bool    m_MoveResultFlg;        //!< リザルトへ移動許可.
    /// <summary>
    /// Set after opening a limousine; while it is set, taps hit the limousine again instead of
    /// starting a normal swing.
    /// </summary>
    private bool    m_LimousineCutFlg;      //!< リムジンカット許可.

    /// <summary>
    /// Callback for m_ActMode that routes each step id to the handler for the current mode.
    /// </summary>
    private void ActExec( eMainMode mode, ActMode.eActID act )
    {
        switch ( mode )
        {
        case eMainMode.Start:       UpdateStart( act );     break;
        case eMainMode.Play:        PlayUpdate( act );      break;
        case eMainMode.Result:      ResultUpdate( act );    break;
		case eMainMode.Continue:	ContinueUpdate( act );	break;
        }
    }

    //!< 更新( 開始 ).
    private void UpdateStart( ActMode.eActID act )
    {
        switch ( act )
        {
        case ActMode.eActID.Init:
            {
                // One-second pan clock; ConvT reshapes its progress in Exec.
                m_Timer.Init( 1.0f );

                m_MainUIStart   = Util.Instantiate(m_UIStartPref, m_DispPanel.transform).GetComponent<MainUIStart>();
                // The result panel is created hidden here and is only shown in Result mode's Init.
                m_UIResult  = Util.Instantiate(m_UIResultPref, m_DispPanel.transform).GetComponent<MainUIResult>();
                m_UIResult.gameObject.SetActive( false );
            }
            break;

        case ActMode.eActID.Check:
            {
                // Leaving Start depends only on the start UI finishing, not on the pan timer.
                if ( m_MainUIStart.IsEnd() )
                {
                    Destroy( m_MainUIStart.gameObject );
                    m_ActMode.ChangeReq( eMainMode.Play );
                }
            }
            break;

        case ActMode.eActID.Exec:
            {
                m_Timer.Update();

                // Lerps the camera from the offset start pose back to its scene pose.
                float t = ConvT(m_Timer.GetNrmSec());

                m_CameraObj.transform.position  = Vector3.Lerp( m_BeginCamPos, m_CamPos, t );
                m_CameraObj.transform.rotation  = Quaternion.Lerp( m_BeginCamRot, m_CamRot, t );
            }
            break;

        case ActMode.eActID.Exit:
            break;
        }
    }

    //!< 更新( プレイ中 ).
    private void PlayUpdate( ActMode.eActID act )
    {
        switch ( act )
        {
        case ActMode.eActID.Init:
            break;

        case ActMode.eActID.Check:
            {
                if ( m_MoveResultFlg == false )
                {
                    // Running out of time counts as a miss with finish cause 0.
                    if ( m_MainInfo.IsEnd() )
                    {
                        m_MainInfo.SetFinishCause(0);
                        m_MainInfo.IsMiss = true;
                    }

                    if ( m_MainInfo.IsMiss )
                    {
                        // ContinueShop↓
                         var save = SaveDataManager.GetSaveData();

                        // A nonzero continue coin opens the Continue dialog. Otherwise the result
                        // flag is set, and the switch to Result happens on a later Check.
                        if ( save.ItemContinueCoin != 0)
                        {
                            //! コンテニューできる.
                            //! 遷移.
                            m_ActMode.ChangeReq( eMainMode.Continue );
                        }
                        else
                        {   //! リザルトへの移動フラグON.
                            m_MoveResultFlg     = true;
                        }
                     // ContinueShop↑

                    }
                }
                else
                {
                    // This is the second step of the two-step exit; the flag was set on an earlier
                    // Check.
                    m_ActMode.ChangeReq( eMainMode.Result );
                }
            }
            break;

        case ActMode.eActID.Exec:
            {
                //!< 時間更新.
                m_MainInfo.UpdateSec();

                // Both managers receive the widened left screen edge every frame.
                m_CarManager.UpdateCar( m_CamMinX );
                m_AnimalManager.UpdateAnimal( m_CamMinX );

                // A new wave is created only when no car and no animal remains; swings and miss
                // checks are skipped on that frame.
                if ( CheckRunObjClear() )
                {   //! 弾切れ.
                    CreateRunObj();
                }
                else
                {
                    // A tap starts a normal swing only outside limousine mode; a tap handled here
                    // also skips this frame's miss checks.
                    if ( GameInput.GetTouchDown() && (m_LimousineCutFlg == false ) )
                    {   //! スィング.
                        CheckCollision();
                    }
                    else
                    {
                        //! チェックの関係で後にしています.
                        if ( m_LimousineCutFlg )
                        {
                            // Limousine mode lasts while the limousine still collides; once it no
                            // longer does, the flag clears and the second cut animation ends.
                            if ( m_CarManager.CheckLimousineCollison() == false )
                            {
                                m_LimousineCutFlg = false;
                                m_CharControl.CutAnima2End();
                            }
                            else
                            {
                                if ( GameInput.GetTouchDown() )
                                {
                                    // In limousine mode, each tap scores that limousine again and
                                    // adds combo time, without the animation or balloon of
                                    // SuccessOpenCar.
                                    CarControl limousine = m_CarManager.HitLimousine(m_CharX);

                                    if ( limousine != null )
                                    {
                                        m_MainInfo.AddSecCombo( MainInfo.ADD_SEC_HIT );

                                        //!< スコア加算.
                                        AddScore(limousine);
                                        //!< スコア表示更新.
                                        m_MainUIScore.UpdateScore(m_MainInfo.Score);

                                        //!< 開けた音.
                                        SoundManager.PlaySE("SE_SWING_SUC");
                                    }
                                }
                            }
                        }

                        // Car misses are checked before animal avoidance, so at most one of them
                        // is handled per frame.
                        if ( m_CarManager.MissCheck( m_CharX ) )
                        {   //! 車を外した.
                            MissRunCarObj();
                        }
                        else if ( m_AnimalManager.MissCheck( m_CharX ) )
                        {   //! 動物を避けた.
                            MissRunAnimalObj();
                        }
                    }
                }

                //!< タイマー表示更新.
                m_MainUITimer.UpdateTimer(m_MainInfo.GetSecRate());
            }
            break;

        case ActMode.eActID.Exit:
            break;
        }
    }

    //!< 更新( リザルト ).
    private void ResultUpdate( ActMode.eActID act )
    {
        switch ( act )
        {
        // Play count, total score and car unlock stats are added only when the score check passes;
        // the result screen is shown either way.
        case ActMode.eActID.Init:
            {
                //!< マスターデータ照合で改竄されていないか確認.
                if ( m_MainInfo.m_GameScore.CheckScore() )
                {   //! OK.
                    Debug.Log( "データ正常確認" );
                    //!< プレイ回数加算.
                    m_MainInfo.AddPlayCount();
                    //!< トータルスコア加算.
                    m_MainInfo.AddTotalScore();
                    //実績解除報酬、アイテム用
                    m_MainInfo.CheckOpenCar();
                    m_MainInfo.CheckIndividualOpenCarNum();
                }
                else
                {   //! 改竄
                    Debug.Log( "データ改竄確認" );
                }

                m_UIResult.gameObject.SetActive( true );

                SaveData save = SaveDataManager.GetSaveData();

                // The new-record flag is true when this round's score beats save.GetScore(0);
                // OnClickResult receives the panel's button values.
                m_UIResult.Init( m_MainInfo, save.GetScore( 0 ) < m_MainInfo.Score, OnClickResult );

                //! アイテムを使用しました.
                m_MainInfo.UseItem2();

				// Saved after the updates above, so any save changes they made are written
				// together.
				save.playAdvertisement = 1;
                SaveDataManager.Save();

                //!< ハイスコア表示更新.
                LeaderboardUtil.ReportScore( m_MainInfo.Score );

                SoundManager.StopBGM( SoundBGMPlayer.FADE_SEC );
            }
            break;

        case ActMode.eActID.Check:
            break;

        case ActMode.eActID.Exec:
            break;

        case ActMode.eActID.Exit:
            break;
        }
    }

	//!< 更新( コンティニュー ).
	private void ContinueUpdate( ActMode.eActID act )
	{
		switch ( act )
		{
		case ActMode.eActID.Init:
			{
				// The dialog is created on entering Continue, and Check polls its flags.
				m_MainUIContinue = Util.Instantiate(m_UIContinuePref, m_DispPanel.transform).GetComponent<MainUIContinue>();
			}
			break;

		case ActMode.eActID.Check:
			{
                // No is tested first, so if both flags are set the round goes to Result.
                if( m_MainUIContinue.IsContinueNo )
                {
                    Destroy( m_MainUIContinue.gameObject );
                    m_ActMode.ChangeReq( eMainMode.Result );
                }
                else if( m_MainUIContinue.IsContinueYes )
                {
                    Destroy( m_MainUIContinue.gameObject );
                    // Continue resets the time and the character; returning to Start then replays
                    // the start UI and the camera pan.
                    Continue( );
                    //SAVE.
                     var save = SaveDataManager.GetSaveData();
                    // Zeroing the coin means the next miss in this round sets the result flag
                    // instead of offering another continue.
                    save.ItemContinueCoin = 0;
                    SaveDataManager.Save();

                    m_ActMode.ChangeReq( eMainMode.Start );
                }
			}
			break;

		case ActMode.eActID.Exec:
			break;

		case ActMode.eActID.Exit:
			break;
		}
	}

	
	//!< 実績ゲット！.
	public GameObject GetUIAchievePref()
	{
		return m_UIAchievePref;
	}
	
    //!< 成功.
    private void SuccessOpenCar( CarControl car )
    {
        // Called when a swing hits a car: records the hit in MainInfo, then plays effects, updates
        // the UI and picks the cut animation.
        m_MainInfo.SuccessOpenCar( car );

        // A crazy open shakes the camera in a random direction, with x and y each in −1 to 1,
        // shakes the trees and plays the crazy sounds.
        if ( car.GetCrazyOpen() )
        {   //! クレイジー.

            //!< カメラを揺る.
            m_MainCamera.Shake( new Vector3( UnityEngine.Random.Range( -1.0f, 1.0f ),
                                             UnityEngine.Random.Range( -1.0f, 1.0f ) ) );
            m_MainTree.Shake();

            SoundManager.PlaySE( "SE_SWING_CRAZY" );
            SoundManager.PlaySE( "SE_KANSEI_CRAZY" );
        }
        else
        {   //! ノーマル.
            SoundManager.PlaySE( "SE_SWING_SUC" );
            SoundManager.PlaySE( "SE_KANSEI_SUC" );
        }

        //!< ギャラリー演出.
        if ( ( m_MainInfo.ComboCont % 6 ) == 0 )
        {   //!< Combo数が6の倍数になったとき
            // When the combo is a multiple of 6, adds ComboCont / 5 gallery members: 6 adds 1, 12
            // adds 2 and 30 adds 6. A combo of 0 also passes the test but adds none.
            for ( int ii = 0; ii < m_MainInfo.ComboCont / 5; ii++ )
            {   //!< ギャラリーを増やす
                m_GalleryControl.Create();
            }
        }

        //!< ふきだし演出.
        GameObject obj = Util.Instantiate( m_UIBalloon, m_DispPanel.transform );
        // The balloon follows the opened car.
        obj.GetComponent<MainUIBalloon>().SetTarget(car.gameObject);

        //!< スコア表示更新.
        m_MainUIScore.UpdateScore( m_MainInfo.Score );

        //!< リムジンか判定.
        CarMast mast = MasterDBManager.GetCarMast( car.GetID() );
        // A limousine starts the second cut animation and limousine mode, which PlayUpdate keeps
        // until the limousine stops colliding.
        if ( mast.type == GameDefain.CAR_TYPE_LIMOUSI )
        {   //! リムジン.
            m_CharControl.CutAnima2();
            m_LimousineCutFlg   = true;
        }
        else
        {   //! それ以外.
            m_CharControl.CutAnima();
        }

        //!< 獲得車台数更新.
        m_MainInfo.AddCarCount(car.GetID());
    }

    //!< 空振り.
    private void MissSwingOpenCar()
    {
        // Handles a swing that hits nothing, for both car and animal waves: notes the miss in
        // MainInfo and plays the normal cut with the fail sound.
        m_MainInfo.MissSwing();

        m_CharControl.CutAnima();

        SoundManager.PlaySE( "SE_SWING_FAIL" );
    }

    //!< バッファローに突っ込んだ.
    private void SwingBuffalo( AnimalControl.eAnimalType type )
    {
        // Finish causes are 1 for a buffalo and 2 for any other animal type; 0 is used for time-up
        // in PlayUpdate.
        m_CharControl.CutAnimalAnima();

        m_MainInfo.MissBuffalo();
        //コンティニュー機能用　ゲームオーバー原因.
        //種類がバッファローかカモシカか取得.
        if ( type == AnimalControl.eAnimalType.Buffalo )
        {   //! バッファロー.
            m_MainInfo.SetFinishCause( 1 );
        }
        else
        {   //! カモシカ.
            m_MainInfo.SetFinishCause( 2 );
        }

        SoundManager.PlaySE( "SE_SWING_BUFF" );
    }

    //!< Continue用.
    private void Continue()
    {
        // Restores the clock and clears the miss so Play's Check does not end the round again at
        // once, then replaces the character with a fresh instance at the start pose.
        m_MainInfo.InitSec();
        m_MainInfo.IsMiss = false;
        m_MainCamera.ChangeMode( MainCameraControl.eMode.Normal );

        Destroy( m_CharControl.gameObject );
        m_CharControl = Util.Instantiate( m_CharPref,
                                          new Vector3( 0.0f, 0.0f, 1.0f ),
                                          Quaternion.identity,
                                          transform ).GetComponent<CharControl>();

    }

    //!< コールバック関数.
    private void OnClickResult( string value )
    {
        // Handles the result screen's button values; unknown values are ignored.
        if ( value == "back" )
        {
            GameSceneManager.LoadSceneAsyncFade( GameSceneManager.GameSceneType.Title );
            SoundManager.StopBGM( SoundBGMPlayer.FADE_SEC );
        }
        else if ( value == "record" )
        {
            // Opens the record list on top of the result screen without leaving the scene.
            Util.Instantiate( m_UIRecordPref, m_DispPanel.transform );
        }
        else if ( value == "retry" )
        {
            GameSceneManager.LoadSceneAsyncFade( GameSceneManager.GameSceneType.Main );
            // Retry reloads this scene; the fade-in flag cleared here is set back to true by the
            // new scene's Start.
            GameSceneManager.SetLoadSceneAsyncFadeIn( false );
        }
		else if ( value == "shop" ) 
		{
			CreateShop();
		}
    }

    /// <summary>
    /// Raises the draw gizmos event.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        // Draws the character's hit line in the editor from y 0 to y 100.
        Gizmos.DrawLine( new Vector3( m_CharX, 0.0f ), new Vector3( m_CharX, 100.0f ) );
    }

    //!< 取得.

    /// <summary>
    /// Gets the main info.
    /// </summary>
    /// <returns>The main info.</returns>
    public MainInfo GetMainInfo()
    {
        // Shared round state, read by UI scripts such as the combo display.
        return m_MainInfo;
    }


    //!< 各演出関係.

    /// <summary>
    /// Creates the run object.
    /// </summary>
    private void CreateRunObj()
    {
        // Records the kind of wave created, so CheckCollision can choose between car and animal
        // hit tests.
        m_CreateObjType = m_CreateControl.Create( m_MainInfo );
    }

    /// <summary>
    /// Checks the run object clear.
    /// </summary>
    /// <returns><c>true</c>, if run object clear was checked, <c>false</c> otherwise.</returns>
    private bool CheckRunObjClear()
    {
        //!< 次に出すのが乗り物かどうかは見ずに車も動物も一体もいなかったら生成という処理.
        if ( m_CarManager.IsClear() && m_AnimalManager.IsClear() )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks the collision.
    /// </summary>
    private void CheckCollision()
    {
        // Car waves test cars at the character's x; any other type, including None, tests animals.
        if ( m_CreateObjType == eObjType.Car )
        {
            CarControl hit = m_CarManager.HitCar(m_CharX);

            if ( hit != null )
            {   //! 成功.
                SuccessOpenCar(hit);
            }
            else
            {   //! ミス.
                MissSwingOpenCar();
            }
        }
        else
        {
            AnimalControl hit = m_AnimalManager.HitCar(m_CharX);

            if ( hit != null )
            {   //! あたった.
                // Hitting an animal is the penalty case, not a success.
                SwingBuffalo( hit.AnimalType );
            }
            else
            {
                //!< ミス.
                MissSwingOpenCar();
            }
        }
    }

    /// <summary>
    /// Adds the score.
    /// </summary>
    /// <param name="car">Car.</param>
    private void AddScore( CarControl car )
    {
        // Only the limousine re-hit path in PlayUpdate calls this.
        m_MainInfo.AddScore( car );
    }

    /// <summary>
    /// Misses the run car object.
    /// </summary>
    private void MissRunCarObj()
    {
        //!< コンボを初期化.
        m_MainInfo.MissCar();
    }

    /// <summary>
    /// Misses the run animal object.
    /// </summary>
    private void MissRunAnimalObj()
    {
        //!< 避けた時間を加算.
        m_MainInfo.AvoidBuffalo();
    }

    /// <summary>
    /// Keeps the car space speed.
    /// </summary>
    /// <returns>The car space speed.</returns>
    /// <param name="target">Target.</param>
    public float KeepCarSpaceSpeed( CarControl target )
    {
        // Public pass-through so other scripts can query CarManager through the singleton.
        return m_CarManager.KeepCarSpaceSpeed( target );
    }

	//!< ショップ.
	public void CreateShop() 
	{
		// Opens the shop over the current UI, either from the result screen's "shop" button or
		// from outside callers.
		Util.Instantiate( m_UIShopPref,m_DispPanel.transform );
	}
}
