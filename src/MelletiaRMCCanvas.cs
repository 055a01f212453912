/*
 * Hosts the banner and the message window. Awake instantiates both prefabs under this canvas and
 * calls Create on each, which leaves them hidden. The public methods forward to those two objects,
 * so none of them may be called before Awake has run.
 */
using UnityEngine;

public class MelletiaRMCCanvas : MonoBehaviour
{
	public GameObject prefUIBanner;
	public GameObject prefUIMsgWindow;
	private MelletiaRMCUIBanner m_UIBanner;
	private MelletiaRMCUIMessageWindow m_UIMsgWindow;

	public void Awake()
	{
		m_UIBanner = Util.Instantiate(prefUIBanner, this.transform).GetComponent<MelletiaRMCUIBanner>();
		m_UIMsgWindow = Util.Instantiate(prefUIMsgWindow, this.transform).GetComponent<MelletiaRMCUIMessageWindow>();

		m_UIBanner.Create();
		m_UIMsgWindow.Create();
	}

	public void SetSortingOrder(int order)
	{
		// Requires a Canvas component on this same GameObject.
		gameObject.GetComponent<Canvas>().sortingOrder = order;
	}

	public void OpenBanner()
	{
		m_UIBanner.Open();
	}

	public void CloseBanner()
	{
		m_UIBanner.Close();
	}

	public void OpenMessageWindow(string msg, string btnYes, string btnNo, UnityEngine.Events.UnityAction<bool> callback)
	{
		m_UIMsgWindow.Open(msg, btnYes, btnNo, callback);
	}

	public void CloseMessageWindow()
	{
		m_UIMsgWindow.Close();
	}
}
