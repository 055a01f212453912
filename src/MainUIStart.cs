/*
 * Plays the start banner after a one-second delay and reports when it has finished. Update moves
 * m_State from 0 (waiting on the timer) to 1 (clip playing) and then to -1 once the clip's
 * normalizedTime reaches 1. IsEnd returns true only in that last state.
 */
using UnityEngine;

[RequireComponent( typeof( RectTransform ) )]
public class MainUIStart : MonoBehaviour
{
	[SerializeField]
	private GameObject m_UIPref = null; //!< スタートプレハブ

	private Animator m_Anim = null;	//!< アニメイベント
	private CommonTimer m_Timer = null;//!< スタート表示タイマー
	private int m_State = 0;			//!< ステート( 0:表示ディレイ, 1:表示中, -1:非表示 )


	//--------------------------------------------------------------------------
	void Awake()
	{
		m_Anim = Util.Instantiate(m_UIPref, this.transform).GetComponentInChildren<Animator>();

		m_State = 0;
		m_Timer = new CommonTimer();
		m_Timer.Init( 1.0f );
	}

	//--------------------------------------------------------------------------
	void Update()
	{
		if( m_State == 0 ) 
		{ 
			if( m_Timer.Update() )
			{
				m_State = 1;
				m_Anim.Play( "start" );
			}
		}
		else if( m_State == 1 ) 
		{ 
			if( m_Anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1 ) { return; }
			m_State = -1;
		}
	}

	//--------------------------------------------------------------------------
	public bool IsEnd()
	{
		return m_State < 0;
	}

}
