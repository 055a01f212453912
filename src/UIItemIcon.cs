/*
 * Shows which items the player currently holds. Update re-reads the save every frame and shows the
 * icon of each item whose count is non-zero, while SetMode moves the icon strip for the screen it
 * sits on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemIcon : MonoBehaviour {

	public enum eMode
	{
		None = 0,
		Title = 1,
		Main = 2,
	}

	private RectTransform m_RectTrans;
	/// <summary>
	/// Indices 0, 1 and 2 hold the continue, power-up and double-tip icons.
	/// </summary>
	private GameObject[] m_ItenIcon;

	//--------------------------------------------------------------------------
	void Awake()
	{
		m_ItenIcon = new GameObject[3];
		m_RectTrans = gameObject.GetComponent<RectTransform>();
		m_ItenIcon[ 0 ] = Util.Find( m_RectTrans.transform, "continue_icon" ).gameObject;
		m_ItenIcon[ 1 ] = Util.Find( m_RectTrans.transform, "powerup_icon" ).gameObject;
		m_ItenIcon[ 2 ] = Util.Find( m_RectTrans.transform, "doubleup_icon" ).gameObject;
	}

	//--------------------------------------------------------------------------
	void Update()
	{
		SaveData save = SaveDataManager.GetSaveData();
		m_ItenIcon[ 0 ].SetActive( !( save.ItemContinueCoin == 0u ) );
		m_ItenIcon[ 1 ].SetActive( !( save.ItemPowerUp == 0u ) );
		m_ItenIcon[ 2 ].SetActive( !( save.ItemDoubleTip == 0u ) );
	}

	//--------------------------------------------------------------------------
	public void SetMode( eMode mode )
	{
		switch (mode)
		{
		case eMode.None:
			m_RectTrans.anchoredPosition = new Vector2( 0, 0 );
			break;
		case eMode.Title:
			// Title shifts the strip 200 units right; None and Main both use the origin.
			m_RectTrans.anchoredPosition = new Vector2( 200, 0 );
			break;
		case eMode.Main:
			m_RectTrans.anchoredPosition = new Vector2( 0, 0 );
			break;
		}
	}

}
