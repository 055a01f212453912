/*
 * Wraps RMCManager calls for app registration, initialization and score reporting, and shows the
 * results through a shared canvas. Start creates that canvas and calls RMCManager init. Each
 * resume from pause re-reads the launch URL scheme and runs Init, and each pause clears the
 * scheme. Init's result, held in isInitSuccess, gates the public banner and window methods; score
 * reporting does not check it.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

public class MelletiaRMCLibrary : Singleton<MelletiaRMCLibrary>
{
	public GameObject prefRMCCanvas;
	/// <summary>
	/// Static and assigned only in Start, so every static call that uses it needs Start to have run
	/// first.
	/// </summary>
	private static MelletiaRMCCanvas rmcCanvas;
	private static bool isInitSuccess;
	private static string urlScheme = string.Empty;
	private const string VERSION_CODE = "1";
	private const string APP_URL_SCHEME = "opencar://example_rmc";
	private const string APP_ID = "YOUR_APP_ID";
	private const string JALNEREL_URL = "http://rmc.example/proto";
		
	public static bool IsInitSuccess { get { return isInitSuccess; } }

	/// <summary>
	/// In the editor it returns an empty string without calling Java. On a device it asks a plugin
	/// activity class through JNI, and a null reply becomes an empty string.
	/// </summary>
	private string GetURLScheme()
	{
		string str = string.Empty;
		if (Application.isEditor) { return str; }
		using (AndroidJavaClass ajc = new AndroidJavaClass("com.example.unityplugin.UnityActivity"))
		{
			str = ajc.CallStatic<string>("getURLScheme");
		}
		if (str == null) { str = string.Empty; }
		return str;
	}

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad();
	}
	
	private void Start()
	{
		rmcCanvas = Util.Instantiate(prefRMCCanvas, this.transform).GetComponent<MelletiaRMCCanvas>();

		// 起動時にURLスキームの登録を行う
		urlScheme = GetURLScheme();
		RMCManager.getInstance().init();
	}

	private void OnApplicationPause(bool status)
	{
		if (!status)
		{
			urlScheme = GetURLScheme();
			Init();
		}
		else
		{
			urlScheme = string.Empty;
		}
	}

	public static bool Init()
	{
		// In the editor it returns false without changing isInitSuccess.
		if (Application.isEditor) { return false; }
		isInitSuccess = true;

		// URLスキームの登録
		if (!(urlScheme == string.Empty) && RMCManager.getInstance().rmc_app_regist(MelletiaRMCLibrary.urlScheme) < 0) { isInitSuccess = false; }

		// Success requires this call to return 10. A failed scheme registration above also clears
		// the flag, even when this call succeeds.
		if (RMCManager.getInstance().rmc_app_init(MelletiaRMCLibrary.JALNEREL_URL, MelletiaRMCLibrary.APP_ID, MelletiaRMCLibrary.VERSION_CODE, MelletiaRMCLibrary.APP_URL_SCHEME) != 10) { isInitSuccess = false; }

		return isInitSuccess;
	}

	public static bool RequestScore(uint score)
	{
		if (Application.isEditor) { return false; }
		return ReportScore(score);
	}

	/// <summary>
	/// Result codes: 10 succeeds and shows the success window. 90 retries, so starting from retry 3
	/// up to four requests are made before the failure window appears. 11, 99 and any unlisted code
	/// show the failure window. 0 returns false and shows no window.
	/// </summary>
	private static bool ReportScore(uint score, int retry = 3)
	{
		int rmc_app_score = RMCManager.getInstance().rmc_app_score(MelletiaRMCLibrary.JALNEREL_URL, MelletiaRMCLibrary.APP_ID, score.ToString());
		bool result = false;
		switch (rmc_app_score)
		{
		case 0:
			break;
		case 10:
			result = true;
			OpenMessageWindowScoreSuccess();
			break;
		case 11:
			OpenMessageWindowScoreFailed();
			break;
		case 90:
			if (retry > 0) { result = ReportScore(score, retry - 1); }
			else { OpenMessageWindowScoreFailed(); }
			break;
		case 99:
			OpenMessageWindowScoreFailed();
			break;
		default:
			OpenMessageWindowScoreFailed();
			break;
		}
		return result;
	}

	private static string GetMessage()
	{
		return RMCManager.getInstance().rmc_get_message();
	}

	public static void OpenBanner()
	{
		if (!IsInitSuccess) { return; }
		rmcCanvas.OpenBanner();
	}

	public static void CloseBanner()
	{
		if (!IsInitSuccess) { return; }
		rmcCanvas.CloseBanner();
	}

	public static void OpenMessageWindow(string msg, string btnYes, string btnNo, UnityEngine.Events.UnityAction<bool> callback)
	{
		if (!IsInitSuccess) { return; }
		rmcCanvas.OpenMessageWindow(msg, btnYes, btnNo, callback);
	}

	public static void CloseMessageWindow()
	{
		if (!IsInitSuccess) { return; }
		rmcCanvas.CloseMessageWindow();
	}

	private static void OpenMessageWindowScoreSuccess()
	{
		SoundManager.PlaySE("SE_KANSEI_CRAZY");
		// Opens on rmcCanvas directly, which skips the IsInitSuccess check made by the public
		// OpenMessageWindow.
		rmcCanvas.OpenMessageWindow(
				TextManager.GetText(TextTag.RMC_SCORE_SUCCESS),
				TextManager.GetText(TextTag.COMMON_OK),
				TextManager.GetText(TextTag.RMC_BUTTON_RANKING),
				OnClickReportScoreSuccess
				);
	}

	private static void OpenMessageWindowScoreFailed()
	{
		rmcCanvas.OpenMessageWindow(
				TextManager.GetText(TextTag.RMC_SCORE_FAILED),
				TextManager.GetText(TextTag.COMMON_OK),
				TextManager.GetText(TextTag.RMC_BUTTON_R1APP),
				OnClickReportScoreFailed
				);
	}

	/// <summary>
	/// yes is the OK button: it closes the window and shows an ad only if one is ready. The other
	/// button opens an external link and leaves the window open.
	/// </summary>
	private static void OnClickReportScoreSuccess(bool yes)
	{
		SoundManager.PlaySE("SE_SWITCH");
		if (yes)
		{
			rmcCanvas.CloseMessageWindow();

			if (Advertisement.IsReady())
			{
				Advertisement.Show();
			}
		}
		else
		{
			Application.OpenURL("memberbrowser://example_rmc");
		}
	}

	private static void OnClickReportScoreFailed(bool yes)
	{
		SoundManager.PlaySE("SE_SWITCH");
		if (yes)
		{
			rmcCanvas.CloseMessageWindow();
		}
		else
		{
			Application.OpenURL("memberbrowser://example_rmc");
		}
	}

	public static void SetCanvasOrder(int order)
	{
		rmcCanvas.SetSortingOrder(order);
	}
}
