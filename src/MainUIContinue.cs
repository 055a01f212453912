/*
 * Continue dialog that latches which button was pressed. UISetupObject reports clicks to OnClick,
 * and MainManager polls IsContinueYes and IsContinueNo, then destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainUIContinue : MonoBehaviour
{
	private UISetupObject m_UISetupObj;

	private bool m_BtnOkFlg;
	private bool m_BtnNoFlg;

    public bool IsContinueYes{ get{ return m_BtnOkFlg; } }
    public bool IsContinueNo{ get{ return m_BtnNoFlg; } }

	private void Awake()
	{
		m_UISetupObj = gameObject.GetComponent<UISetupObject>();
		m_UISetupObj.SetOnClickButton(new UnityEngine.Events.UnityAction<string>(OnClick));
		m_BtnOkFlg = false;
		m_BtnNoFlg = false;
    }

   private void OnClick( string value )
	{
		// Flags are never reset here; other values are ignored.
		if ( value == "no" )
		{
			m_BtnNoFlg = true;
		}
		else if ( value == "ok" )
		{
			m_BtnOkFlg = true;
		}
	}
}
