/*
 * Holds a position that Update overwrites and a fixed range; CollisionChecker.Check reads only the
 * x value and the range.
 */
using UnityEngine;

public class CollisionInfo {
	public float m_X;
	public float m_Y;
	public float m_Max;
	public float m_Min;

	public CollisionInfo(float max,float min){
		m_X = 0.0f;
		m_Y = 0.0f;
		m_Max = max;
		m_Min = min;
	}

	public void Update(float x,float y){
		m_X = x;
		m_Y = y;
	}
}
