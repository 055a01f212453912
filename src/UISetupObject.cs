/*
 * Binds prefab UI to localized text and button values in two stages. In the editor,
 * UISetupObject.Setup instantiates prefUI once, walks its tree and records the path of every Text
 * and Button into UISetupElementText and UISetupElementButton on this object. It keeps the old
 * values for paths that still exist. At runtime, Awake instantiates prefUI under this object, and
 * each element's Setup finds its paths in that copy, sets texts and visibility, and wires buttons
 * to pass their value string to onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

[Serializable]
public class UISetupPathValue
{
	/// <summary>
	/// Path relative to the prefab root, with "" for the root itself and "/" between levels. For
	/// buttons, value is the string passed to the click handler.
	/// </summary>
	public string path;		//!< パス
	public string value;	//!< テキストなら初期表示テキスト
	public bool enable;		//!< 表示有効

	public UISetupPathValue()
	{
	}
}

[Serializable]
public abstract class UISetupElement : MonoBehaviour
{
	[SerializeField]
	public List<UISetupPathValue> pathValue;

	public abstract void Setup(Transform root);

	protected void LogObjectNotFound(string path)
	{
		Debug.LogWarning ("Object Not Found: " + this.gameObject.name + "["+ path + "]");
	}

	protected void LogComponentNotFound(string path, string type)
	{
		Debug.LogWarning ("Component["+ type + "]Not Found: " + this.gameObject.name + "["+ path  + "]");
	}
}

[Serializable]
public class UISetupElementButton : UISetupElement
{
	public UISetupElementButton()
	{
	}

	public UnityAction<string> onClick { get; set; }

	public override void Setup(Transform root)
	{
		int sz = pathValue.Count;
		for (int i = 0; i < sz; ++i) {
			UISetupPathValue pv = pathValue [i];

			Transform tr = root.Find (pv.path);
			if (tr == null) {
				LogObjectNotFound (pv.path);
				continue;
			}
			Button bt = tr.gameObject.GetComponent<Button> ();
			if (bt == null) {
				LogComponentNotFound (pv.path, "Button");
				continue;
			}
			tr.gameObject.SetActive (pv.enable);
			// Resetting onClick here overwrites any handler set before Setup, so SetOnClickButton
			// must run after Awake, as it does when called right after instantiating.
			onClick = OnClickDummy;
			// Each listener captures its own copy of the value and reads onClick only when
			// clicked, so a handler assigned later still takes effect without rebinding.
			string tmp = pv.value;
			bt.onClick.AddListener (() => OnClick(tmp));
		}
	}

	private void OnClick(string value)
	{
		if (onClick == null) {
			return;
		}
		onClick (value);
	}

	private void OnClickDummy(string value)
	{
		Debug.Log (value);
	}
}

[Serializable]
public class UISetupElementText : UISetupElement
{
	public UISetupElementText()
	{
	}

	public override void Setup(Transform root)
	{
		int sz = pathValue.Count;
		for (int i = 0; i < sz; ++i) {
			UISetupPathValue pv = pathValue [i];

			Transform tr = root.Find (pv.path);
			if (tr == null) {
				LogObjectNotFound (pv.path);
				continue;
			}
			Text txt = tr.gameObject.GetComponent<Text> ();
			if (txt == null) {
				LogComponentNotFound (pv.path, "Text");
				continue;
			}

			tr.gameObject.SetActive (pv.enable);
			// value is a tag name looked up through the master database, not literal text.
			txt.text = MasterDBManager.GetLocalText (pv.value);
		}
	}
}

[RequireComponent (typeof(RectTransform))]
public class UISetupObject : MonoBehaviour
{
	public GameObject prefUI;

	private GameObject m_UIObj;

	public UISetupObject()
	{
	}

	public void SetOnClickButton(UnityAction <string> func)
	{
		UISetupElementButton ube = gameObject.GetComponent<UISetupElementButton>();
		if (ube == null) {
			return;
		}
		ube.onClick = func;
	}

	public GameObject GetUIObject()
	{
		return m_UIObj;
	}

	/// <summary>
	/// Paths are relative to the instance made in Awake, so Find only works after Awake; a missing
	/// path returns null.
	/// </summary>
	public GameObject Find(string path)
	{
		Transform tr = m_UIObj.transform.Find (path);
		if (tr == null) {
			return null;
		}
		return tr.gameObject;
	}

	private void Awake()
	{
		GameObject uiObj = Util.Instantiate (prefUI, transform);
		m_UIObj = uiObj;

		// Searches this object and its active children, which now include the fresh instance, so
		// elements inside the prefab also run against it.
		UISetupElement[] list = gameObject.GetComponentsInChildren<UISetupElement>();
		int sz = list.Length;
		for (int i = 0; i < sz; ++i) {
			list [i].Setup (uiObj.transform);
		}
	}

	public void Setup()
	{
		if (prefUI == null) {
			return;
		}
		// Names the object after the prefab and stretches it to fill its parent with no offsets.
		gameObject.name = string.Format ("UI_{0}", prefUI.name);

		RectTransform tr = gameObject.GetComponent<RectTransform>();
		tr.anchorMin = Vector2.zero;
		tr.anchorMax = Vector2.one;
		tr.offsetMin = Vector2.zero;
		tr.offsetMax = Vector2.zero;
		tr.localScale = Vector3.one;
	
		// 編集前を保存
		List<UISetupPathValue> textPV = InitUISetupPathValue<UISetupElementText>(this.gameObject);
		List<UISetupPathValue> buttonPV = InitUISetupPathValue<UISetupElementButton>(this.gameObject);

		// UIのセットアップ
		GameObject uiObj = Util.Instantiate (prefUI, transform);

		// 不足分追加
		InitUISetupElement<Text, UISetupElementText>(uiObj.transform, string.Empty, textPV, TextTag.COMMON_DUMMY.ToString());
		InitUISetupElement<Button, UISetupElementButton>(uiObj.transform, string.Empty, buttonPV, "ok");

		// DestroyImmediate removes the temporary copy at once, whereas Destroy would wait until
		// the end of the frame.
		DestroyImmediate (uiObj);
	}

	private void InitUISetupElement<T_UI, T_Setup>(Transform parent, string path, List<UISetupPathValue> prevPv, string defValue)
		where T_UI : MonoBehaviour
		where T_Setup : UISetupElement
	{
		// Walks the tree depth-first. A node with the T_UI component gets one entry under its
		// path, then each child is visited with the path extended. For a root Button with a child
		// "Panel" holding a Text named "Label", the button path is "" and the text path is
		// "Panel/Label".
		if (parent.gameObject.GetComponent<T_UI> () != null) {
			T_Setup setup = Util.AddComponentOnce<T_Setup>(this.gameObject);
			if (setup.pathValue == null) {
				setup.pathValue = new List<UISetupPathValue> ();
			}
			// Two siblings with the same name give the same path; only the first is recorded, and
			// the second logs a warning.
			var pv = setup.pathValue.Find ((x) => x.path == path);
			if (pv == null) {
				UISetupPathValue pv2 = new UISetupPathValue ();
				pv2.path = path;
				// New paths start with defValue and enabled, unless a previous entry with the same
				// path supplies both.
				pv2.value = defValue;
				pv2.enable = true;

				var prevItem = prevPv.Find ((x) => x.path == path);
				if (prevItem != null) {
					pv2.value = prevItem.value;
					pv2.enable = prevItem.enable;
				}

				setup.pathValue.Add (pv2);
			} else {
				Debug.LogWarning ("UISetupObject: Duplication[" + path + "]");
			}
		}

		foreach (Transform tr in parent) {
			string path2 = path;
			if (path2 == string.Empty) {
				path2 += tr.name;
			} else {
				path2 += "/" + tr.name;
			}
			InitUISetupElement<T_UI, T_Setup> (tr, path2, prevPv, defValue);
		}
	}

	private List<UISetupPathValue> InitUISetupPathValue<T>(GameObject obj) where T : UISetupElement
	{
		UISetupElement element = obj.GetComponent<T>();
		if (element == null) {
			return new List<UISetupPathValue>();
		}
		// Copies the list before replacing it, so the caller keeps the old entries after the
		// component's list is emptied.
		List<UISetupPathValue> list = new List<UISetupPathValue>(element.pathValue);
		element.pathValue = new List<UISetupPathValue>();
		return list;
	}
}
