using UnityEngine;

public class AnimalControl : MonoBehaviour
{
    private float m_Speed;
    private Vector3 m_PrevPosition;
    private bool m_MissFlg = false;
    public eAnimalType AnimalType { get { return m_Type; } }
    private eAnimalType m_Type = eAnimalType.None;

    public enum eAnimalType
    {
        None,
        Buffalo,
        Buffalo_red,
    }

    Animator m_Animator;
    void Awake()
    {
        m_Speed = 16.666668f;
        m_Animator = this.transform.FindChild("buffalo").gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        m_PrevPosition = this.transform.position;
        this.transform.position = m_PrevPosition + new Vector3(-m_Speed * GameTime.deltaTime, 0f, 0f);

        if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) return;
        m_Speed = 16.666668f;
        m_Animator.Play("run", 0, 0f);
    }

    public void Create( float spdRate, eAnimalType type)
    {
        m_Type = type;
    }

    public bool Lost(float x)
    {
        bool flg = this.transform.position.x < x - 1f;
        
        return flg;
    }

    public bool MissCheck( float x)
    {
        if (m_MissFlg) return false;

        float centerAdjust = 2.1f;
        bool flg = (m_PrevPosition.x + centerAdjust) < x;
        m_MissFlg = flg;
        return flg;
    }

    public bool Hit( float x)
    {
        var tmp = this.transform.position.x - 3f;
        var tmp2 = m_PrevPosition.x + 1.0f;
        bool flg = (tmp <= x) && (tmp2 >= x);
        if (flg)
        {
            m_Animator.Play("atk", 0, 0f);
            m_Speed = 13.888889f;
        }
        return flg;
    }
}
