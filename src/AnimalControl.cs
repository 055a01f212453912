using UnityEngine;
using System.Collections.Generic;

public class AnimalControl : MonoBehaviour
{
    /// <summary>
    /// Speed in world units per second along -x; 16.666668 is CalcSpeed(0), i.e. 60 km/h converted
    /// to m/s.
    /// </summary>
    private float m_Speed;
    /// <summary>
    /// Position before this frame's move, so MissCheck and Hit can test the span swept during the
    /// frame.
    /// </summary>
    private Vector3 m_PrevPosition;
    /// <summary>
    /// Once set, MissCheck returns false for good, so each animal reports a miss only once.
    /// </summary>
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
        // Requires a child named "buffalo" carrying an Animator; Update dereferences m_Animator
        // every frame.
        m_Animator = this.transform.FindChild("buffalo").gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        m_PrevPosition = this.transform.position;
        this.transform.position = m_PrevPosition + new Vector3(-m_Speed * GameTime.deltaTime, 0f, 0f);

        // While the current layer-0 state has not finished one cycle, keep the current speed;
        // after that, restore 60 km/h and restart "run", which ends the slowdown set by Hit.
        if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) return;
        m_Speed = 16.666668f;
        m_Animator.Play("run", 0, 0f);
    }

    public void Create( float spdRate, eAnimalType type)
    {
        // Must be called right after instantiation, or AnimalType stays None.
        m_Type = type;
    }

    public bool Lost(float x)
    {
        // True once the animal is more than 1 unit left of x; with x = 5, any position below 4.
        return this.transform.position.x < x - 1f;
    }

    public bool MissCheck( float x)
    {
        if (m_MissFlg) return false;

        float centerAdjust = 2.1f;
        // With x = 10, a previous x of 7.8 gives 9.9 < 10, a miss.
        bool flg = (m_PrevPosition.x + centerAdjust) < x;
        m_MissFlg = flg;
        return flg;
    }

    public bool Hit( float x)
    {
        // x must lie in [current x - 3, previous x + 1]; with current 10 and previous 10.28, that
        // is [7, 11.28].
        bool flg = (this.transform.position.x - 3f <= x) && (m_PrevPosition.x + 1.0f >= x);
        if (flg)
        {
            m_Animator.Play("atk", 0, 0f);
            // Slows to 50 km/h until the "atk" animation completes.
            m_Speed = 13.888889f;
        }
        return flg;
    }
}


public class AnimalManager : MonoBehaviour {

    public const float SPEED_KMPH_MIN = 60f;
    public const float SPEED_KMPH_MAX = 200f;
    public const int SPEED_SCORE_MAX = 100;

    [SerializeField]
    GameObject [] m_BuffaloPref;

	List<AnimalControl>		m_AnimalList;

	private void Awake()
	{
		m_AnimalList = new List<AnimalControl>();
	}

    /// <summary>
    /// 車を生成します
    /// </summary>
    public void CreateCar(float x, uint score)
	{
        AnimalControl.eAnimalType type = AnimalControl.eAnimalType.Buffalo;

        // Random.Range(0, 2) returns 0 or 1, so above 10000 points red appears half the time.
        if (score >= 10000u && Random.Range(0, 2) == 0)
        {
            type = AnimalControl.eAnimalType.Buffalo_red;
        }

        AnimalControl animal;
        if (type == AnimalControl.eAnimalType.Buffalo_red) //レッドバッファロー
        {
            // Index 1 of m_BuffaloPref is the red prefab and index 0 the normal one; both spawn 1
            // unit right of x, turned -90° about Y, as children of this manager.
            animal = Util.Instantiate(m_BuffaloPref[1], new Vector3(x + 1f, 0.5f, 0f), Quaternion.Euler(0, -90, 0), transform).GetComponent<AnimalControl>();
            animal.Create(CalcRate(score), AnimalControl.eAnimalType.Buffalo_red);
        }
        else //バッファロー
        {
            animal = Util.Instantiate(m_BuffaloPref[0], new Vector3(x + 1f, 0.5f, 0f), Quaternion.Euler(0, -90, 0), transform).GetComponent<AnimalControl>();
            animal.Create(CalcRate(score), AnimalControl.eAnimalType.Buffalo);
        }
        m_AnimalList.Add(animal);
	}

    /// <summary>
    /// 車オブジェクトを破棄します
    /// </summary>
    public void UpdateAnimal(float x)
    {
        // Iterating backwards keeps RemoveAt from shifting unvisited entries.
        for (int i = m_AnimalList.Count - 1; i >= 0; --i)
        {
            if (m_AnimalList[i].Lost(x))
            {
                Destroy(m_AnimalList[i].gameObject);
                m_AnimalList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// ミスチェック
    /// </summary>
    public bool MissCheck(float x)
	{
		for ( int i = 0; i < m_AnimalList.Count; i++ )
		{
			// Stops at the first miss, so later animals keep their flags unset until the next
			// call.
			if ( m_AnimalList[i].MissCheck(x) )
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// 車がない場合
    /// </summary>
    public bool IsClear()
    {
        return (m_AnimalList.Count == 0);
    }

    /// <summary>
    /// 当たりチェック
    /// </summary>
    public AnimalControl HitCar( float x )
	{
	    for ( int i = 0; i < m_AnimalList.Count; i++ )
		{
			// Returns the earliest-spawned animal in range.
			if ( m_AnimalList[i].Hit(x) )
			{
                return m_AnimalList[i];
            }
		}
		return null;
	}

    /// <summary>
    /// スコアからスピードレートを計算
    /// </summary>
    float CalcRate(uint score)
    {
        //BPM毎で調整
        score = (score / 14u) * 14u;

        // Score is floored to a multiple of 14 first: 27 becomes 14, giving 0.14; 112 and above
        // give 1.
        return Mathf.Clamp01((float)score / SPEED_SCORE_MAX);
    }

    /// <summary>
    /// レートからスピードを計算
    /// </summary>
    static public float CalcSpeed(float rate)
    {
        // Rate 0 gives 60 km/h (16.67 m/s); rate 1 gives 200 km/h (55.56 m/s).
        float km_per_h = Mathf.Lerp(SPEED_KMPH_MIN, SPEED_KMPH_MAX, rate);
        // km/h -> m/s
        float m_per_s = km_per_h / 3600 * 1000;
        return m_per_s;
    }
}

public class BuffaloControl : MonoBehaviour
{
    float m_Speed;

    private void Awake()
    {
        // Fixed at 60 km/h; this object never changes speed.
        m_Speed = 16.666668f;
    }

    // Update is called once per frame
    void Update()
    {
        //一定速度で常に走ってる
        Vector3 pos = transform.position;
        transform.position = pos + new Vector3((-m_Speed) * GameTime.deltaTime, 0, 0);
    }
}
