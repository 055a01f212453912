/*
 * Reports a hit when coll1.m_X minus coll2.m_X lies strictly between coll2's m_Min and m_Max.
 */
using UnityEngine;

public class CollisionChecker {
	public static bool Check(CollisionInfo coll1,CollisionInfo coll2){
		float diff = coll1.m_X-coll2.m_X;
		if(diff>coll2.m_Min&&diff<coll2.m_Max){
			return true;
		}
		return false;
	}
}
