using UnityEngine;
using System.Collections;

/// <summary>
/// 汎用ユーティリティ
/// </summary>
public static class Util
{
	//! プレハブ名のまま parent の下に生成
	public static GameObject Instantiate(GameObject pref, Transform parent)
	{
		GameObject obj = Object.Instantiate(pref, parent);
		obj.name = pref.name;
		return obj;
	}

	//! 位置と回転を指定して parent の下に生成
	public static GameObject Instantiate(GameObject pref, Vector3 pos, Quaternion rot, Transform parent)
	{
		GameObject obj = Object.Instantiate(pref, pos, rot, parent);
		obj.name = pref.name;
		return obj;
	}

	//! 子孫すべてから名前で検索
	public static Transform Find(Transform parent, string name)
	{
		foreach (Transform child in parent) {
			if (child.name == name) {
				return child;
			}
			Transform tr = Find(child, name);
			if (tr != null) {
				return tr;
			}
		}
		return null;
	}

	//! 無ければ追加
	public static T AddComponentOnce<T>(this GameObject obj) where T : Component
	{
		T comp = obj.GetComponent<T>();
		if (comp == null) {
			comp = obj.AddComponent<T>();
		}
		return comp;
	}

	//! sec 秒後に action を実行するコルーチン
	public static IEnumerator DelayMethod(float sec, System.Action action)
	{
		yield return new WaitForSeconds(sec);
		action();
	}
}
