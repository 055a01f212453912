using UnityEngine;

public class CollisionChecker {
	public static bool Check(CollisionInfo m_Coll1,CollisionInfo m_Coll2){
		float sa = m_Coll1.m_X-m_Coll2.m_X;
		if(sa>m_Coll2.m_Min&&sa<m_Coll2.m_Max){
			return true;
		}
		return false;
	}
}
