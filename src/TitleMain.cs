/*
 * Sets up the title screen and routes its button values to actions. Start builds the title, item
 * icon and hidden tutorial UI under panelObj, opens the banner and sets the sound icon from the
 * current volume. OnClick then handles each button's value string, and Update maps the back key to
 * closing the tutorial or quitting. m_UIRecord and m_UIShop hold the windows that OnClick opens,
 * so Update can tell whether one is still up.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

/*! @brief タイトルのメイン処理
*/
public class TitleMain : MonoBehaviour
{
	public Canvas canvas;
	public UnityEngine.EventSystems.EventSystem eventSystem;
	public GameObject prefUITitle;		//!< タイトルの表示UI（ingame ベース）
	public GameObject prefUIRecord;		//!< 記録表示
	public GameObject prefUITutorial;	//!< チュートリアル表示
	public GameObject preBG;			//!< 背景
	public GameObject panelObj;			//!< BG
	public GameObject prefUIItemIcon;	//!< アイテムアイコン表示UI
	public GameObject prefUIShop;		//!< ショップ

	/// <summary>
	/// Index 0 is the sound-on icon and index 1 the sound-off icon, as chosen in Start and in the
	/// "sound" branch.
	/// </summary>
	public Sprite[] m_UISprite;

	private UISetupObject m_UITitle;	//!< タイトルUI
	private UISetupObject m_UITutorial;	//!< チュートリアルUI
	private Button m_StartBtn;			//!< スタートボタン


	private GameObject m_UIRecord;
	private GameObject m_UIShop;		//!< ショップ
	/*! @brief 処理開始
	*/
	void Start()
	{
		// リーダーボードのセットアップ
        LeaderboardUtil.Init();

		MelletiaRMCLibrary.Init ();
		MelletiaRMCLibrary.OpenBanner ();
		MelletiaRMCLibrary.SetCanvasOrder (-1000);
		//タイトルUI
		GameObject ui = Util.Instantiate (prefUITitle, panelObj.transform);
		m_UITitle = ui.GetComponent<UISetupObject> ();
		// OnClick receives the value strings set on the title prefab's buttons, such as "start",
		// "record" or "sound".
		m_UITitle.SetOnClickButton (OnClick);

		//アイテムアイコンUI
		GameObject uiIcon = Util.Instantiate (prefUIItemIcon, panelObj.transform);
		UIItemIcon itemIcon = uiIcon.GetComponent<UIItemIcon> ();
		itemIcon.SetMode (UIItemIcon.eMode.Title);

		//チュートリアルUI
		ui = Util.Instantiate (prefUITutorial, panelObj.transform);
		m_UITutorial = ui.GetComponent<UISetupObject> ();
		m_UITutorial.SetOnClickButton (OnClickTutorial);
		// The tutorial is built once here and afterwards only shown or hidden, so its state
		// survives between openings.
		m_UITutorial.gameObject.SetActive (false);

		// Tapping the title's "bg" object acts the same as the start button.
		Button bt = m_UITitle.Find ("bg").gameObject.AddComponent<Button> ();
		bt.onClick.AddListener (() => OnClick ("start"));
		//背景
		Util.Instantiate (preBG, null);

		//BGM
		SoundManager.PlayBGM ("BGM_TITLE", true);

		// 音量設定
		Image soundIcon = m_UITitle.Find("null_RT/Button02/icon").GetComponent<Image>();
		if(SoundManager.GetVolume() > 0.0f) {
			soundIcon.sprite = m_UISprite[0];
		} else {
			soundIcon.sprite = m_UISprite[1];
		}

	}

	/*! @brief 毎フレーム動作
	*/
	void Update()
	{	
		// The back key closes the tutorial first, and the app quits only when neither the shop nor
		// the record window is referenced. Unity's == treats a destroyed object as null, so a
		// window that has been destroyed no longer blocks quitting.
		if (GameInput.GetKeyEscape ())
		{
			if(m_UITutorial.gameObject.activeSelf) {
				m_UITutorial.gameObject.SetActive(false);
			} else {	
			if(m_UIShop == null && m_UIRecord == null) {
				Application.Quit ();
			}
			}
		}
	}

	/*! @brief ボタン押された時
		@param[in] value ボタンの値
	*/
	void OnClick(string value)
	{
		if (value == "start")		{
			// Disabling the event system blocks further taps, so "start" can't queue the scene
			// load twice while the delayed action waits.
			eventSystem.enabled = false;
			StartCoroutine(Util.DelayMethod (0.5f,
			() => {
				MelletiaRMCLibrary.CloseBanner();
				MelletiaRMCLibrary.SetCanvasOrder (1000);
				SoundManager.StopBGM (SoundBGMPlayer.FADE_SEC);
				GameSceneManager.LoadSceneAsyncFade (GameSceneManager.GameSceneType.Main);
				GameSceneManager.SetLoadSceneAsyncFadeIn (false);
			}));
		}
		else if (value == "record")
		{
			SoundManager.PlaySE ("SE_SWITCH");
			m_UIRecord = Util.Instantiate (prefUIRecord, panelObj.transform);
		}
		else if (value == "sound")
		{
			SoundManager.PlaySE ("SE_SWITCH");
			// Any volume above zero becomes 0 and zero becomes 1.0, so a saved 0.5 turns into mute
			// and the next tap restores full volume.
			float vol = SoundManager.GetVolume() > 0.0f ? 0.0f : 1.0f;

			SoundManager.SetVolume(vol);

		    // Saving right away lets SoundManager.Start restore this value on the next launch.
		    SaveDataManager.GetSaveData().volume = vol;
		    SaveDataManager.Save();

			Image soundIcon = m_UITitle.Find("null_RT/Button02/icon").GetComponent<Image>();
			if(vol > 0.0f) {
				soundIcon.sprite = m_UISprite[0];
			} else {
				soundIcon.sprite = m_UISprite[1];
			}
		}
		else if (value == "tutorial")
		{
			SoundManager.PlaySE ("SE_SWITCH");
			m_UITutorial.gameObject.SetActive (true);
		}
		else if (value == "shop") {
			SoundManager.PlaySE ("SE_SWITCH");
			m_UIShop = Util.Instantiate (prefUIShop, panelObj.transform);

		}
        else if (value == "ranking") {

            // If the player is not yet signed in, Authenticate only starts the sign-in.
            // ShowLeaderboardUI checks the flag that the sign-in callback sets, so a tap made
            // before sign-in completes shows nothing.
            LeaderboardUtil.Authenticate();
            LeaderboardUtil.ShowLeaderboardUI();
        }
	}

	/*! @brief チュートリアルボタン押された時
		@param[in] value ボタンの値
	*/
	private void OnClickTutorial(string value)
	{
		if (value == "close") {
			m_UITutorial.gameObject.SetActive (false);
		}
	}
}
