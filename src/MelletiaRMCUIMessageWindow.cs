/*
 * Builds a two-button dialog from a prefab and reuses it for every message. Create finds the text
 * and buttons by fixed child paths and hides the dialog. Open fills in the text and rebinds both
 * buttons to one callback, and Close animates the dialog out before deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MelletiaRMCUIMessageWindow : MonoBehaviour
{
	public GameObject prefUIWindow;
	private GameObject m_Window;
	private Animator m_Anim;
	private Text m_TextMsg;
	private Button m_BtnYes;
	private Button m_BtnNo;
	private Text m_TextBtnYes;
	private Text m_TextBtnNo;

	public void Create()
	{
		GameObject ob = Util.Instantiate(prefUIWindow, this.transform);

		m_Anim = ob.GetComponentInChildren<Animator>();
		m_TextMsg = ob.transform.Find("null/window/Text").gameObject.GetComponent<Text>();
		m_BtnYes = ob.transform.Find("null/window/Button01").gameObject.GetComponent<Button>();
		m_BtnNo = ob.transform.Find("null/window/Button00").gameObject.GetComponent<Button>();
		m_TextBtnYes = m_BtnYes.gameObject.GetComponentInChildren<Text>();
		m_TextBtnNo = m_BtnNo.gameObject.GetComponentInChildren<Text>();
		
		m_Window = ob;
		m_Window.SetActive(false);
	}

	public void Open(string msg, string btnYes, string btnNo, UnityAction<bool> callback)
	{
		// Cancels a pending CloseForce from an earlier Close, which would otherwise hide this
		// newly opened window half a second later.
		StopAllCoroutines();
		m_TextMsg.text = msg;
		m_TextBtnYes.text = btnYes;
		m_TextBtnNo.text = btnNo;
		// Clearing first means only this call's callback fires. Button01 reports true and Button00
		// reports false.
		m_BtnYes.onClick.RemoveAllListeners();
		m_BtnNo.onClick.RemoveAllListeners();
		m_BtnYes.onClick.AddListener(() => callback(true));
		m_BtnNo.onClick.AddListener(() => callback(false));
		m_Window.SetActive(true);
		m_Anim.Play("in");
	}

	public void Close()
	{
		m_Anim.Play("out");
		// Deactivation waits 0.5 seconds so the out animation can play.
		StartCoroutine(Util.DelayMethod(0.5f, CloseForce));
	}

	public void CloseForce()
	{
		m_Window.SetActive(false);
	}
}
