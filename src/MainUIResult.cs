/*
 * Drives the result screen shown when a run ends. Init must follow Awake. It hides the window,
 * plays the finish animation, fills in score, combo and car counts with their new-record badges,
 * picks the buffalo overlay by finish cause and decides whether to offer the ad button. Update
 * then waits in state 0 until the finish animation has played once. It then switches to state 1,
 * removes the animation and shows the window, after which it counts the coin total up from its
 * pre-run value to its new value over one second. Separate handlers deal with ad rewards and the
 * optional RMC score submission.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent( typeof( RectTransform ) )]
public class MainUIResult : MonoBehaviour
{
	[SerializeField]
	private GameObject m_UIResultPref = null; //!< リザルトプレハブ

	[SerializeField]
	private GameObject m_UIFinishPref = null; //!< フィニッシュ画像プレハブ

	[SerializeField]
	private GameObject m_UIResultBuffaloPref = null; //!< リザルト水牛オブジェクト

	[SerializeField]
	private GameObject m_UIRMCSubmitPref = null; //!< RMC連携スコア登録

	[SerializeField]
	private Sprite[] m_ResultBuffaloImage = null;			//!< 水牛画像

	private UISetupObject m_UIResult = null;
	private UISetupObject m_UIRMCSubmit = null;
	private Animator m_AnimFinish = null;
	/// <summary>
	/// Caller's button handler from Init; every click except "ads" is passed to it.
	/// </summary>
	private UnityEngine.Events.UnityAction<string> m_OnClick = null;

	/// <summary>
	/// 0 while the finish animation plays, and 1 once the window is shown.
	/// </summary>
	private int m_State;                //!< 表示中か

	private MainInfo m_MainInfo = null;	//!< メインデータ
	/// <summary>
	/// Captured in Awake, before Init lets MainInfo update the save's tip total.
	/// </summary>
	private uint m_BeforePlayerTip = 0;	//!< 表示開始時点でのプレイヤーのチップ
	private uint m_AfterPlayerTip = 0;	//!< 表示終了時点でのプレイヤーのチップ
	/// <summary>
	/// Seconds since the window appeared; drives the coin count-up.
	/// </summary>
	private float m_timer;				//!< カウップアップ演出用タイマー

	private GameObject m_ResultBuffalo = null;		//!< リザルト水牛オブジェクト
	private Image m_ResultBuffaloImageComp = null;	//!< 水牛コンポーネント

	//--------------------------------------------------------------------------
	void Awake()
	{
		m_UIResult = Util.Instantiate(m_UIResultPref, this.transform).GetComponent<UISetupObject>();
		m_UIResult.SetOnClickButton( OnClick );

		// 水牛画像の設定を追加
		m_ResultBuffalo = Util.Instantiate(m_UIResultBuffaloPref, m_UIResult.Find("null").transform);
		// Sibling index 3 fixes where the overlay draws among the window's children, because later
		// siblings draw on top.
		m_ResultBuffalo.transform.SetSiblingIndex( 3 );
		// Hidden until Init picks an image for a non-zero finish cause.
		m_ResultBuffalo.SetActive(false);
		// 水牛イメージのコンポーネント参照
		m_ResultBuffaloImageComp = m_ResultBuffalo.transform.FindChild("null/Image").GetComponent<Image>();

		// Animator of the finish animation; Update polls its progress.
		m_AnimFinish = Util.Instantiate(m_UIFinishPref, transform).GetComponentInChildren<Animator>();

		m_timer = 0;

		SaveData save = SaveDataManager.GetSaveData();
		m_BeforePlayerTip = save.PlayerTip;
		m_AfterPlayerTip = save.PlayerTip;

		// The RMC submit panel exists only if the library initialised, so later code checks
		// m_UIRMCSubmit for null.
		if (MelletiaRMCLibrary.IsInitSuccess)
		{
			// リザルト情報のRMC情報を投稿
			m_UIRMCSubmit = Util.Instantiate(m_UIRMCSubmitPref, transform).GetComponent<UISetupObject>();
			// ボタンを設定して
			m_UIRMCSubmit.SetOnClickButton( OnClickRMCSubmit );
			// 初期状態では非表示
			m_UIRMCSubmit.gameObject.SetActive(false);
		}
	}

	//--------------------------------------------------------------------------
	void Update()
	{
		if(m_State != 0)
		{
			m_timer += GameTime.deltaTime;
			// Mathf.Lerp clamps rate to 0..1, so the count-up lasts one second and then holds the
			// final value. For example, with before 100 and after 300, 0.5 s shows 200.
			float rate = m_timer / 1.0f;
			uint tip = (uint)Mathf.Lerp(m_BeforePlayerTip, m_AfterPlayerTip, rate);
			m_UIResult.Find("null/coin/Text_num").GetComponent<Text>().text = tip.ToString();

			//広告ボタンの表示・非表示切り替え
			if(m_UIResult.Find("null/bottom/Button04").activeSelf)
			{
				// Once the saved playAdvertisement counter is 0, the ad button is hidden; being
				// inactive, it is not checked again.
				bool flg = !( SaveDataManager.GetSaveData().playAdvertisement == 0 );
				m_UIResult.Find("null/bottom/Button04").SetActive( flg );
			}
			return;
		}
			
		// normalizedTime reaches 1 when the finish clip has played through once.
		if( m_AnimFinish.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1 ) { return; }

		SoundManager.PlayBGM("BGM_RESULT", true);

		// Switching state here makes this block run only once.
		m_State = 1;
		Object.Destroy( m_AnimFinish.gameObject );
		m_UIResult.gameObject.SetActive( true );
		if(m_UIRMCSubmit != null)
		{
			m_UIRMCSubmit.gameObject.SetActive( true );
		}
	}

	//--------------------------------------------------------------------------
	public void Init( MainInfo info, bool isNew, UnityEngine.Events.UnityAction<string> callback )
	{
		SaveData save = SaveDataManager.GetSaveData();
		m_OnClick = callback;
		// The window stays hidden until Update sees the finish animation end.
		m_UIResult.gameObject.SetActive( false );
		m_AnimFinish.Play( "finish" );
		m_State = 0;
		// Finish causes other than 0, 1 and 2 leave the overlay as it was.
		if(info.FinishCause == 0)
		{
			// 通常時
			m_ResultBuffalo.SetActive(false);
		}
		else if(info.FinishCause == 1)
		{
			// 水牛が道に急に現れた時
			m_ResultBuffalo.SetActive(true);
			// Cause 1 uses index 0 and cause 2 uses index 1, so m_ResultBuffaloImage needs at
			// least two sprites.
			m_ResultBuffaloImageComp.sprite = m_ResultBuffaloImage[0];
		}
		else if(info.FinishCause == 2)
		{
			// 水牛から逃げたとき
			m_ResultBuffalo.SetActive(true);
			m_ResultBuffaloImageComp.sprite = m_ResultBuffaloImage[1];
		}

		// {0:#,0} groups thousands; for example, 1234567 becomes 1,234,567 in an English culture.
		m_UIResult.Find("null/window/Text").GetComponent<Text>().text = string.Format( "{0:#,0}", info.Score );
		m_UIResult.Find("null/window/new").SetActive( info.CheckMaxScore() );
		m_UIResult.Find("null/window/combo/Text_num").GetComponent<Text>().text = string.Format( "{0:#,0}", info.ComboMax );
		m_UIResult.Find("null/window/combo/new").SetActive( info.CheckCombo() );
		m_UIResult.Find("null/window/car/Text_num").GetComponent<Text>().text = string.Format( "{0:#,0}", info.OpenCar );
		m_UIResult.Find("null/window/car/new").SetActive( info.CheckOpenCarOneGame() );

		// CheckPlayerTip runs before PlayerTip is read, so m_AfterPlayerTip holds the value after
		// this run while the label starts at the pre-run value.
		info.CheckPlayerTip();
		m_UIResult.Find("null/coin/Text_num").GetComponent<Text>().text = m_BeforePlayerTip.ToString();
		m_AfterPlayerTip = save.PlayerTip;

		// 広告ボタンを最初は非表示に
		m_UIResult.Find("null/bottom/Button04").SetActive( false );
		//広告処理
		//広告が準備中か
		if( AdvertisementsUtil.IsReady && AdvertisementsUtil.IsSupported )
		{
			// Offered only on every third play: playCount 3, 6 and 9 show it, while 4 and 5 do
			// not.
			if(SaveDataManager.GetSaveData().playCount % 3 == 0)
				m_UIResult.Find("null/bottom/Button04").SetActive( true );
		}
		m_MainInfo = info;
	}

	//--------------------------------------------------------------------------
	private void OnClick(string value)
	{
		SoundManager.PlaySE("SE_SWITCH");

        // With no callback set, every click, including "ads", is ignored after the sound plays.
        if (m_OnClick == null) return;

        if (value == "ads")
		{
			if( AdvertisementsUtil.IsReady && AdvertisementsUtil.IsSupported )
			{
				// The first callback grants the reward; the other two are passed as null.
				AdvertisementsUtil.Play( 
					() => { 
						PlayAdvertisement();
					}, null, null );
			}
			// 広告再生終了＆失敗したらボタン消す
			m_UIResult.Find("null/bottom/Button04").SetActive( false );
		}
		else
		{
			m_OnClick.Invoke( value );
		}
	}

	// RMC連携スコア登録用ボタン
	private void OnClickRMCSubmit(string value)
	{
		SoundManager.PlaySE("SE_SWITCH");
		// The panel stays visible when RequestScore returns false, so the player can try again.
		bool success = MelletiaRMCLibrary.RequestScore(m_MainInfo.Score);
		if(success)
		{
			m_UIRMCSubmit.gameObject.SetActive(false);
		}
	}

	//--------------------------------------------------------------------------
	private void PlayAdvertisement()
	{
		SaveData save = SaveDataManager.GetSaveData();

		// Collects the items the player holds none of: 1 is continue, 2 is power-up and 3 is
		// double tip.
		int[] idxList = new int[3]; 
		int num = 0;

		if(save.ItemContinueCoin == 0u){ idxList[ num ] = 1; num++; }
		if(save.ItemPowerUp == 0u){ idxList[ num ] = 2; num++; }
		if(save.ItemDoubleTip == 0u){ idxList[ num ] = 3; num++; }

		// When every item is already held, nothing is granted and the save is left untouched.
		if(num == 0) { return; }

		// Integer Random.Range excludes the max; for example, num 2 picks idxList[0] or
		// idxList[1].
		int r = Random.Range( 0, num );

		if(idxList[ r ] == 1){ save.ItemContinueCoin ++; }
		if(idxList[ r ] == 2){ save.ItemPowerUp ++; }
		if(idxList[ r ] == 3){ save.ItemDoubleTip ++; }

		// Resets the ad counter that Update and UIShop read when deciding whether to show ad
		// options.
		save.playAdvertisement = 0;
		SaveDataManager.Save();

		// After saving, opens the shop.
		Singleton<MainManager>.GetInstance().CreateShop();
	}
}
