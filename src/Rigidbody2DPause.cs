/*
 * Pauses and resumes a fixed set of 2D rigidbodies. It saves each body's velocity, angular
 * velocity and kinematic flag, makes the body kinematic, and restores all three later. The array
 * passed in is kept, not copied, and the save slots match it by index.
 */
using UnityEngine;

/*! @brief ポーズ
*/
public class Rigidbody2DPause
{
	private  Rigidbody2D[] m_BodyList;

	private RigidBody2DSave[] m_BodySaveList;

	private bool m_IsPause;

	public Rigidbody2DPause(Rigidbody2D[] body_list)
	{
		m_BodyList = body_list;
		m_BodySaveList = new RigidBody2DSave[body_list.Length];
		m_IsPause = false;
	}

	public void Pause()
	{
		// Guarding against a second Pause keeps the saved state from being replaced by the paused,
		// kinematic one.
		if (m_IsPause) {
			return;
		}
		m_IsPause = true;
		int sz = m_BodyList.Length;
		for(int i = 0; i < sz; ++i){
			// Null or destroyed bodies are skipped here and in Resume alike.
			if(m_BodyList[i] == null ){
				continue;
			}

			// Calling the method on the array element changes the stored struct in place; on a
			// copy, the saved values would be lost.
			m_BodySaveList[i].Pause(m_BodyList[i]);
		}
	}

	public void Resume()
	{
		if (!m_IsPause) {
			return;
		}
		m_IsPause = false;
		int sz = m_BodyList.Length;
		for(int i = 0; i < sz; ++i){
			if(m_BodyList[i] == null ){
				continue;
			}
			
			m_BodySaveList[i].Resume(m_BodyList[i]);
		}

	}
	//! ボディのマップ情報
	private struct RigidBody2DSave
	{
		public Vector2 velocity;
		public float angulerVelocity;
		public bool isKinematic;
		
		//! ポーズ
		public void Pause(Rigidbody2D body)
		{
			velocity = body.velocity;
			angulerVelocity = body.angularVelocity;
			isKinematic = body.isKinematic;
			body.isKinematic = true;
		}

		//! ポーズ解除
		public void Resume(Rigidbody2D body)
		{
			body.velocity = velocity;
			body.angularVelocity = angulerVelocity;
			body.isKinematic = isKinematic;
		}
	};
}
