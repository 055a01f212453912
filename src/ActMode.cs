/*
 * Runs a per-frame state machine by calling one delegate with the current mode and a phase: Init,
 * Check, Exec or Exit. Init sets all three modes and calls the Init phase. Each Exec call runs
 * Check, switches mode if Check asked for it, then runs the Exec phase.
 */
using UnityEngine;

public class ActMode
{
	//------------------------------------------------------
	//! 待機モード
	//------------------------------------------------------
	public enum eActID
	{
		Init=0,				//! 初期化
		Check,				//! 遷移しているかチェック
		Exec,				//! 実行（ここで実際に動く）
		Exit,				//! 終了処理
	};
}

public class ActMode<T>
{
	//
	// モード
	public T				m_Mode;			//!< モード
	public T				m_ModeReq;		//!< モード
	public T				m_ModePrev;		//!< 前回のモード

	private bool			m_ReqFlag;		//!< 変更リクエストあり
	private ActExec<T>		m_pExecDelegate;//!< 実行デリゲート

	//! フレームワーク
	public ActMode(ActExec<T> body)
	{
		m_pExecDelegate = body;
	}

	public T GetMode()
	{
		return m_Mode;
	}

	public T GetPrevMode()
	{
		return m_ModePrev;
	}

	/// <summary>
	/// Resets the modes without calling the delegate, unlike Init.
	/// </summary>
	public void Clear(T none_value)
	{
		m_Mode = none_value;
		m_ModeReq = none_value;
		m_ModePrev = none_value;
		m_ReqFlag = false;

	}
	public void ChangeReq(T next_mode)
	{
		m_ModeReq = next_mode;
		m_ReqFlag = true;
	}

	//! 初期化
	public void Init(T init_mode)
	{
		Init (m_pExecDelegate, init_mode);
	}
	public void Init(ActExec<T> body,T init_mode)
	{
		m_Mode = init_mode;
		m_ModeReq = init_mode;
		m_ModePrev = init_mode;
		m_ReqFlag = false;

		// デフォルトの処理
		body(m_Mode, ActMode.eActID.Init);
	}

	//! 終了処理
	public void Exit()
	{
		Exit (m_pExecDelegate);
	}
	public void Exit(ActExec<T> body)
	{
		body (m_Mode, ActMode.eActID.Exit);
	}

	//! 実行
	public void Exec()
	{
		Exec (m_pExecDelegate);
	}
	public void Exec(ActExec<T> body)
	{
		// Clearing the flag first means only a ChangeReq made during the Check call switches mode;
		// a request made earlier or in the Exec phase is discarded. For example, in mode A, if
		// Check calls ChangeReq(B), then Exit(A), Init(B) and Exec(B) all run in this call, and
		// GetPrevMode returns A.
		m_ReqFlag = false;

		// チェック
		body (m_Mode, ActMode.eActID.Check);

		// 切り替え
		if (m_ReqFlag) {
			// 終了処理
			body (m_Mode, ActMode.eActID.Exit);
			// 初期化
			m_ModePrev = m_Mode;
			m_Mode = m_ModeReq;
			body (m_Mode, ActMode.eActID.Init);
		}

		// 実行
		body (m_Mode, ActMode.eActID.Exec);
	}
}
