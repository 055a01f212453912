/*
 * Gives each child of a background's "tree_gp" node a damped spring rotation. Init collects the
 * children, Shake kicks their angular velocity, and each UpdateTree call eases them back to zero
 * rotation. Before Init, m_TreeNum is 0, so both loops do nothing.
 */
using UnityEngine;

public class MainBGTreeControl : MonoBehaviour {
	private int m_TreeNum;
	private Transform[] m_Tree;
	private Vector3[] m_TreeAng;
	private Vector3[] m_TreeAngVel;

	public void Init(GameObject bg) {
		Transform tree_gp = Util.Find(bg.transform,"tree_gp");
		int num = tree_gp.childCount;
		m_Tree = new Transform[num];
		m_TreeAng = new Vector3[num];
		m_TreeAngVel = new Vector3[num];
		for(int i = 0;i < num;i++) {
			m_Tree[i] = tree_gp.GetChild(i);
		}
		m_TreeNum = num;
	}

	public void UpdateTree() {
		for(int i = 0;i < m_TreeNum;i++) {
			// Velocity is damped by 0.8, then pulled toward zero by 0.4 of the angle. From 10° at
			// rest, velocity becomes -4 and the angle becomes 6.
			m_TreeAngVel[i] *= 0.8f;
			m_TreeAngVel[i] += (Vector3.zero - m_TreeAng[i]) * 0.4f;
			m_TreeAng[i] += m_TreeAngVel[i];
			m_Tree[i].localRotation = Quaternion.Euler(m_TreeAng[i].x,m_TreeAng[i].y,m_TreeAng[i].z);
		}
	}
	public void Shake() {
		float shake = 30.0f;
		for(int i = 0;i < m_TreeNum;i++) {
			// Each axis gets an independent kick of up to ±30 degrees per step, which UpdateTree
			// then springs back.
			m_TreeAngVel[i] += new Vector3(Random.Range(-shake,shake),Random.Range(-shake,shake),Random.Range(-shake,shake));
		}
	}
}
