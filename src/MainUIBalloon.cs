/*
 * Speech balloon shown over an opened car for one second. Awake hides it; SetTarget shows it with
 * a random sprite and starts tracking. Update then counts down and repositions it on screen each
 * frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainUIBalloon : MonoBehaviour
{
	[SerializeField] private Sprite[] m_Sprites;
	private float m_Timer;

	private Vector3 m_OffSet;
	private Transform m_TargetTrans;
	private Vector3 m_TargetPositionBuf;
	
	private Image m_Image;
	private Text m_Txt;

	private RectTransform m_RectTrans;

	private void Awake()
	{
		// Lifetime in seconds; the countdown only runs after SetTarget activates the object, since
		// Awake deactivates it.
		m_Timer = 1.0f;
		m_OffSet = new Vector3(0.5f, 2.2f);
		m_TargetTrans = null;
		m_TargetPositionBuf = Vector3.zero;

        Transform balloon = Util.Find ( gameObject.transform, "ui06_balloon00" );

		m_Image = Util.Find (balloon, "balloon_image").gameObject.GetComponent<Image>();

		m_RectTrans = gameObject.GetComponent<RectTransform>();

		gameObject.SetActive( false );
	}

	private void Update()
	{
		if ( m_Timer > 0.0f )
		{
			m_Timer -= GameTime.deltaTime;

			if ( m_Timer <= 0.0f )
			{
				Destroy( gameObject );
			}
		}

		if ( m_TargetTrans != null )
		{
			var cam = Camera.main;

			// 現在座標をワールド座標.
			var pos = m_TargetTrans.position;

			pos.x += m_OffSet.x;
			// The x follows the target, but y stays at the target's height from when SetTarget was
			// called, plus 2.2, so the balloon does not move vertically with the car.
			pos.y = m_TargetPositionBuf.y + m_OffSet.y;

			// ワールド座標をスクリーン座標に変換.
			var rect = RectTransformUtility.WorldToScreenPoint(cam, pos);

			// Clamped so the balloon never leaves the left screen edge.
			if(rect.x < 0)
			{
				rect.x = 0;
			}

			// UIの座標に設定.
			m_RectTrans.position = rect;
		}
	}

	public void SetTarget( GameObject trans )
	{
		gameObject.SetActive( true );
		m_TargetTrans = trans.transform;
		m_TargetPositionBuf = m_TargetTrans.position;

		// The integer Range excludes its upper bound, so every sprite index is reachable;
		// m_Sprites must not be empty.
		int index = UnityEngine.Random.Range(0, m_Sprites.Length );

		m_Image.sprite = m_Sprites[ index ];
	}


}
