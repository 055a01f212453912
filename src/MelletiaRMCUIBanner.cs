/*
 * Instantiates a banner prefab once in Create and wires its first child Button to open an external
 * link. The banner is shown or hidden by toggling that instance's active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MelletiaRMCUIBanner : MonoBehaviour
{
	public GameObject prefUIBanner;
	private GameObject m_UIBanner;
	
	public void Create()
	{
		m_UIBanner = Util.Instantiate(prefUIBanner, this.transform);
		
		Button btn = m_UIBanner.GetComponentInChildren<Button>();
		if(btn != null)
		{
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(OnClick);
		}
		m_UIBanner.SetActive(false);
	}
	
	public void Open()
	{
		m_UIBanner.SetActive(true);
	}
	
	public void Close()
	{
		m_UIBanner.SetActive(false);
	}
	
	private void OnClick()
	{
		Application.OpenURL("memberbrowser://example_rmc");
	}
}
