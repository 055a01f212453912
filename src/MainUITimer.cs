/*
 * Shows the remaining time as a gauge bar: UpdateTimer scales the bar's width by the given rate.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent( typeof( RectTransform ) )]
public class MainUITimer : MonoBehaviour
{
	[SerializeField]
	private GameObject m_UIPref = null; //!< タイマープレハブ

	private UISetupObject m_UITimer;
	private RectTransform m_RectBar = null;


	//--------------------------------------------------------------------------
	void Awake()
	{
		m_UITimer = Util.Instantiate(m_UIPref, this.transform).GetComponent<UISetupObject>();
		m_RectBar = m_UITimer.Find("null/gauge").GetComponent<RectTransform>();
	}

	//--------------------------------------------------------------------------
	public void UpdateTimer( float rate )
	{
		// Only X is scaled, around the bar's pivot: 1 is full width, 0.5 is half and 0 collapses
		// it.
		m_RectBar.localScale = new Vector3( rate, 1, 1 );
	}
}
