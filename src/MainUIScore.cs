/*
 * Shows the running score: Awake spawns the score prefab and starts the label at 0, and
 * UpdateScore rewrites it with thousands separators.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( RectTransform ) )]
public class MainUIScore : MonoBehaviour
{
	[SerializeField]
	private GameObject m_UIPref = null; //!< スコアプレハブ

	private UISetupObject m_UIScore = null;
	private Text m_TextScore = null;	//!< テキスト


	//--------------------------------------------------------------------------
	void Awake()
	{
		m_UIScore = Util.Instantiate(m_UIPref, this.transform).GetComponent<UISetupObject>();
		m_TextScore = m_UIScore.Find("null/Text").GetComponent<Text>();
		m_TextScore.text = 0.ToString();
	}

	//--------------------------------------------------------------------------
	public void UpdateScore( uint score )
	{
		// For example, 12345 is shown as 12,345 in an English culture.
		m_TextScore.text = string.Format( "{0:#,0}", score );
	}

}
