/*
 * Drives a character's animation as a small state machine: the public calls start an attack, crash
 * or idle clip and record the state, and Update chains each finished attack into atk3 and then
 * idle. Awake must run first to spawn the model and a hidden hit effect.
 */
using UnityEngine;

public class CharControl : MonoBehaviour {

	[SerializeField]
	private GameObject m_ModelPref = null;

	[SerializeField]
	private GameObject m_HitEffectPref = null;

	private Animator m_Animator = null;

	enum eAnima
	{
		Idle = 0,
		Atk1,
		Atk2,
		Atk3,
		Miss
	};
	private eAnima m_AnimaState = eAnima.Idle;

	/// <summary>
	/// Set by CutAnima2End; Atk2 moves on to atk3 only after it is set, and it is cleared then.
	/// </summary>
	private bool m_CutAnima2EndFlg = false;

	private GameObject m_HitEffect = null;

	// Use this for initialization
	void Awake () {
		Util.Instantiate(m_ModelPref,transform);

		Transform _man_ono_model = Util.Find(gameObject.transform, "man_ono_model");
		m_Animator = _man_ono_model.gameObject.GetComponent<Animator>();

		m_AnimaState = eAnima.Idle;
		m_CutAnima2EndFlg = false;

		// Parented under the child named "T" and hidden until CutAnimalAnima shows it.
		m_HitEffect = Util.Instantiate(m_HitEffectPref, Util.Find(gameObject.transform, "T"));
		m_HitEffect.SetActive(false);
	}

	public void CutAnima()
	{
		m_Animator.Play ("atk", 0, 0f);
		m_AnimaState = eAnima.Atk1;
	}

	public void CutAnima2()
	{
		m_Animator.Play ("atk", 0, 0f);
		m_AnimaState = eAnima.Atk2;
	}
	public void CutAnima2End()
	{
		m_CutAnima2EndFlg = true;
	}

	public void CutAnimalAnima()
	{
		m_Animator.Play("crash", 0, 0f);
		m_AnimaState = eAnima.Miss;

		MainCameraControl _mainCameraControl = Camera.main.gameObject.GetComponent<MainCameraControl>();
		_mainCameraControl.ChangeMode (MainCameraControl.eMode.Miss);

		m_HitEffect.SetActive (true);
	}

	public void NormalAnima()
	{
		m_Animator.Play("idle", 0, 0f);
		m_AnimaState = eAnima.Idle;
	}

	void Update () {

		// Below 1 the layer-0 clip hasn't finished, so no transition happens yet.
		if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
		{
			return;
		}

		switch (m_AnimaState)
		{
		case eAnima.Idle:
			m_Animator.Play ("idle", 0, 0f);
			break;
		case eAnima.Atk1:
			m_Animator.Play ("atk3", 0, 0f);
			m_AnimaState = eAnima.Atk3;
			break;
		case eAnima.Atk2:
			if (m_CutAnima2EndFlg)
			{
				m_Animator.Play ("atk3", 0, 0f);
				m_AnimaState = eAnima.Atk3;

				m_CutAnima2EndFlg = false;
			}
			break;
		case eAnima.Atk3:
			m_Animator.Play ("idle", 0, 0f);
			m_AnimaState = eAnima.Idle;
			break;
		// Stays on crash until NormalAnima is called.
		case eAnima.Miss:
			break;
		}
	}
}
