/*
 * Moves one car toward negative x and answers hit, crazy-zone and miss tests against a given x
 * coordinate. Create loads the car's master data, builds the wheel and body models and the three
 * hit ranges; Update then moves the car each frame and spins its wheels. Open swaps the body for
 * its opened model, throws off a roof part, plays effects and restarts the speed from zero.
 * CreateDriver then seats a driver on the link that Open found. The hit tests use both the current
 * and the previous frame position, so a range covers the whole distance moved in that frame.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
public class CarControl : MonoBehaviour
{
	/// <summary>
	/// Seconds over which the speed ramps from zero back up to m_Speed after Open.
	/// </summary>
	private const float SPEED_LERP_SEC		= 0.65f;
	/// <summary>
	/// Width of the crazy zone centred on the car origin: 1.2 gives a range from -0.6 to 0.6.
	/// </summary>
	private const float CRAZYZONE_RANGE		= 1.2f;

	public GameObject	m_EffectPref;
	public GameObject	m_EffectSpinPref;

	int m_CarID;
	/// <summary>
	/// Position at the start of the latest Update, which is the larger-x end of that frame's
	/// movement.
	/// </summary>
	protected Vector3	m_PrevPosition;
	private float		m_SpeedRate;
	private float		m_Speed;
	/// <summary>
	/// Speed applied each frame; it differs from m_Speed during the ramp after Open or when raised
	/// to keep spacing.
	/// </summary>
	private float		m_CurrSpeed;
	private CommonTimer	m_Timer;
	/// <summary>
	/// Set by Open; once true, Hit and MissCheck return false.
	/// </summary>
	private bool		m_IsOpen;
	private bool		m_IsCrazyOpen;
	/// <summary>
	/// Latched by MissCheck so that a car reports its miss only once.
	/// </summary>
	private bool		m_MissFlg;
	/// <summary>
	/// Body hit range used by Hit and MissCheck; m_CarCollisionInfo is the car extent used by Lost.
	/// </summary>
	private CollisionInfo	m_OpenCollisionInfo;
	private CollisionInfo	m_CarCollisionInfo;
	private CollisionInfo	m_CrazyCollisionInfo;

	private GameObject	m_CarBody;
	private GameObject	m_CarWheel;
	private Vector3		m_CarBodyOffsetVelocity;
	private Vector3		m_CarBodyOffset;

	float m_WheelRadius;
	private Transform m_WheelRR;
	private Transform m_WheelRL;
	private Transform m_WheelFR;
	private Transform m_WheelFL;

	private GameObject	m_Spin1;
	private GameObject	m_Spin2;

	private GameObject	m_DriverLink;

	/// <summary>
	/// False until the first Update, which only sets it.
	/// </summary>
	private bool		m_Trigger;

	/// <summary>
	/// 開くコリジョン情報取得
	/// </summary>
	public CollisionInfo GetOpneCollisionInfo()
	{
		return m_OpenCollisionInfo;
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="carID"></param>
	/// <param name="spdRate"></param>
	public void Create( int carID, float spdRate )
	{
		m_CarID = carID;

		// Limousine-type masters ignore the passed rate and use rate 0, the slowest speed.
		CarMast carMast = MasterDBManager.GetCarMast(carID);
		if (carMast.type == GameDefain.CAR_TYPE_LIMOUSI)
		{
			//リムジンはゆっくり動く
			m_SpeedRate = 0;
		}
		else
		{
			m_SpeedRate = spdRate;
		}
		// Example: rate 0 gives 60 km/h, about 16.67 m/s; a speedScale of 100 keeps that and 50
		// halves it to about 8.33.
		m_Speed			= CarManager.CalcSpeed(m_SpeedRate) * carMast.speedScale * 0.01f;
		m_CurrSpeed		= m_Speed;
		m_WheelRadius	= carMast.wheelRadius;
		// The wheel model is created under this car; the body goes under the wheel's child named
		// body and is held to this car's Rigidbody by four springs.
		m_CarWheel		= Util.Instantiate(MasterDBManager.GetCarModelResourceWheel(carID), transform);
		m_WheelRR		= m_CarWheel.transform.Find( "rr" );
		m_WheelRL		= m_CarWheel.transform.Find( "rl" );
		m_WheelFR		= m_CarWheel.transform.Find( "fr" );
		m_WheelFL		= m_CarWheel.transform.Find( "fl" );
		m_CarBody		= Util.Instantiate(MasterDBManager.GetCarModelResourceNormalBody(carID), m_CarWheel.transform.Find("body"));
		AddSpringJoint(m_CarBody, gameObject.GetComponent<Rigidbody>());
		// A downward impulse at a random point near the origin sets the sprung body rocking.
		m_CarBody.GetComponent<Rigidbody>().AddForceAtPosition(new Vector3(0f, -1f, 0f) * 20f, new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)), ForceMode.Impulse);
		m_CarWheel.transform.SetParent(m_CarBody.transform, false);

		// Master extents are multiplied by 0.01, so a hitMaxX of 150 puts the range end 1.5 units
		// on the positive x side of the car origin.
		m_OpenCollisionInfo		= new CollisionInfo( carMast.hitMaxX * 0.01f, carMast.hitMinX * 0.01f );
		m_CarCollisionInfo		= new CollisionInfo( carMast.carMaxX * 0.01f, carMast.carMinX * 0.01f );
		m_CrazyCollisionInfo	= new CollisionInfo( CRAZYZONE_RANGE * 0.5f, -CRAZYZONE_RANGE * 0.5f );

		// Open restarts this timer with Init to drive the speed ramp.
		m_Timer = new CommonTimer();
	}

	private void Update()
	{
		// The first Update returns here, so movement and m_PrevPosition start on the second frame.
		if (!m_Trigger)
		{
			m_Trigger = true;
			return;
		}

		// Stored before moving so the hit tests can span from this point to the new position.
		m_PrevPosition = transform.position;

		// While the ramp timer runs, the speed grows from zero toward m_Speed; Mathf.Lerp clamps
		// its factor, so m_CurrSpeed stays in that span.
		if (!m_Timer.IsEnd())
		{
			m_Timer.Update();

			// 速度を変更
			float nrm		= m_Timer.GetNrmSec();
			m_CurrSpeed		= Mathf.Lerp(0.0f, m_Speed, nrm);		

			// After half the ramp the spin effect's particles stop, but the effect keeps following
			// the rear-left wheel on the ground plane.
			if (m_Spin2 != null)
			{
				if (nrm >= 0.5f)
				{
					ParticleSystem[] particle = m_Spin2.GetComponentsInChildren<ParticleSystem>();
					for (int i = 0; i < particle.Length; i++)
					{
						particle[i].Stop();
					}
				}
				m_Spin2.transform.position = new Vector3(m_WheelRL.position.x, 0, m_WheelRL.position.z);
			}
		}

		// MainManager may raise the speed so that a car close behind does not run into this one;
		// this step never lowers it.
		float spaceSpeed = Singleton<MainManager>.GetInstance().KeepCarSpaceSpeed(this);
		if (m_CurrSpeed < spaceSpeed)
		{
			m_CurrSpeed = spaceSpeed;
		}

		// Example: 16.67 m/s over a 0.02 s frame moves the car 0.33 units toward negative x.
		float move	= -m_CurrSpeed * GameTime.deltaTime;
		transform.position = m_PrevPosition + new Vector3(move, 0.0f, 0.0f);

		// The wheel factor is 1 at full speed and 2 when m_CurrSpeed is 0, so right after Open the
		// wheels turn at twice the cruising rate while the car barely moves.
		float rotate = (-m_Speed * GameTime.deltaTime) * (1f + (1f - (m_CurrSpeed / m_Speed)));

		m_WheelRR.transform.Rotate(new Vector3(-rotate * m_WheelRadius, 0f, 0f));
		m_WheelRL.transform.Rotate(new Vector3(-rotate * m_WheelRadius, 0f, 0f));
		m_WheelFR.transform.Rotate(new Vector3(-rotate * m_WheelRadius, 0f, 0f));
		m_WheelFL.transform.Rotate(new Vector3(-rotate * m_WheelRadius, 0f, 0f));
	}

	public int GetID()
	{
		return m_CarID;
	}

	public bool Lost(float x)
	{
		// Example: at position -10 with m_Max 2 the test is -10 + 8 < x, so the car counts as lost
		// for any x above -2.
		return transform.position.x + m_CarCollisionInfo.m_Max * 4.0f < x;
	}

	public virtual bool Hit(float x)
	{
		// Opened cars never hit; the crazy zone is tested before the body range.
		if (GetOpen())
		{
			return false;
		}

		//クレイジータイム
		if (HitCrazy(x))
		{
			return true;
		}
		return Collision(x);
	}

	public bool Collision(float x)
	{
		// 当たり判定を取得
		float min = m_OpenCollisionInfo.m_Min + transform.position.x;
		// The range runs from m_Min at the current position to m_Max at the previous one, so any x
		// the range swept over during the frame is covered.
		float max = m_OpenCollisionInfo.m_Max + m_PrevPosition.x;

		return ( min <= x && max >= x );
	}

	public bool HitCrazy(float x)
	{
		if (m_IsOpen)
		{
			return false;
		}

		// 当たり判定を取得
		float min = m_CrazyCollisionInfo.m_Min + transform.position.x;
		float max = m_CrazyCollisionInfo.m_Max + m_PrevPosition.x;
		bool ret = (min <= x && max >= x);
		// Each test overwrites m_IsCrazyOpen, so GetCrazyOpen reflects only the latest result.
		m_IsCrazyOpen = ret;
		return ret;
	}

	public virtual bool MissCheck( float x )
	{
		if (GetOpen())
		{
			return false;
		}

		if (m_MissFlg)
		{
			return false;
		}

		// A miss means the whole range, at the previous position, has moved below x: previous x -3
		// with m_Max 0.5 gives -2.5, a miss for x = 0.
		float max = m_OpenCollisionInfo.m_Max + m_PrevPosition.x;
		bool ret = max < x;
		m_MissFlg = ret;
		return ret;
	}

	public virtual bool LimousineMissCheck(float x)
	{
		// Always false here; LimousineControl overrides it.
		return false;
	}

	public bool GetOpen()
	{
		return m_IsOpen;
	}

	public bool GetCrazyOpen()
	{
		return m_IsCrazyOpen;
	}

	public float GetCurrentSpeed()
	{
		return m_CurrSpeed;
	}

	public GameObject GetBody()
	{
		return m_CarBody;
	}

	/// <summary>
	/// 車を開きます
	/// </summary>
	public void Open()
	{
		// ボディを破壊
		Destroy(m_CarBody);
		
		// ボディを再生成
		m_CarBody		= Util.Instantiate(MasterDBManager.GetCarModelResourceOpenBody(m_CarID), m_CarWheel.transform.Find("body"));
		// man_000 in the opened body is the link CreateDriver builds on, so Open must run before
		// CreateDriver.
		m_DriverLink	= m_CarBody.transform.Find("man_000").gameObject;
		AddSpringJoint(m_CarBody, gameObject.GetComponent<Rigidbody>());
		m_CarBody.GetComponent<Rigidbody>().AddForceAtPosition(new Vector3(1f, -1f, 0f) * 20f, new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)), ForceMode.Impulse);

        // Both the thrown part and the burst effect start at the opened body's roof child.
        Vector3 roofpos = m_CarBody.transform.Find("roof").position;

        // パーツの生成
        GameObject part001 = Util.Instantiate(MasterDBManager.GetCarModelResourceOpenParts001(m_CarID), transform.parent);
        // The loose part lasts six seconds; its random impulse of length 20 points upward and
        // sideways, with matching torque.
        Destroy(part001, 6f);
        Rigidbody partRB = Util.AddComponentOnce<Rigidbody>(part001);
        partRB.position = roofpos;
        Vector3 velo = new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 1f)).normalized * 20.0f;
        partRB.AddForceAtPosition(velo, new Vector3(0, Random.Range(-1f, 1f), Random.Range(-1f, 1f)), ForceMode.Impulse);
        partRB.AddTorque(velo, ForceMode.Impulse);

        // 車を開けたときのエフェクト
        GameObject explosion = Util.Instantiate(m_EffectPref, transform.parent);
        explosion.transform.position = roofpos;
		Destroy( explosion, 2.0f );
		CarMast carMast = MasterDBManager.GetCarMast(m_CarID);
		ParticleSystem particleSystem = explosion.transform.Find("parts").gameObject.GetComponent<ParticleSystem>();
		// The burst's parts particles take the car's colour from its master data.
		particleSystem.startColor = new Color32((byte)carMast.colorR, (byte)carMast.colorG, (byte)carMast.colorB, 255);

        //タイヤが激しく回転
        m_Spin2 = Util.Instantiate(m_EffectSpinPref, transform.parent);
        m_Spin2.transform.position = new Vector3(m_WheelRL.position.x, 0, m_WheelRL.position.z);
        Destroy(m_Spin2, 2.0f);
        

		// リセット
		m_CurrSpeed		= 0.0f;
		// The ramp restarts from zero toward the base speed for rate 0, about 16.67 m/s, without
		// the speedScale applied in Create.
		m_Speed			= CarManager.CalcSpeed( 0f );
		m_SpeedRate		= 0;
		m_Timer.Init(SPEED_LERP_SEC);
		m_IsOpen = true;
	}

	/// <summary>
	/// Limousine
	/// </summary>
	public void LimousineOpen()
	{
		// ボディを破壊
		Destroy(m_CarBody);

		// ボディを再生成
		m_CarBody = Util.Instantiate(MasterDBManager.GetCarModelResourceOpenBody(m_CarID), m_CarWheel.transform.Find("body"));
		// Unlike Open, this swap throws no part, plays no effect, keeps the speed and leaves
		// m_IsOpen unchanged.
		m_DriverLink = m_CarBody.transform.Find("man_000").gameObject;
		AddSpringJoint(m_CarBody, gameObject.GetComponent<Rigidbody>());
		m_CarBody.GetComponent<Rigidbody>().AddForceAtPosition(new Vector3(1f, -1f, 0f) * 20f, new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)), ForceMode.Impulse);
    }

    /// <summary>
    /// ドライバーを生成
    /// </summary>
    public void CreateDriver(GameObject driver, GameObject[] model)
	{
		// Integer Random.Range excludes its upper bound, so any index of model can be picked;
		// model must hold at least one prefab.
		int rand			= Random.Range(0, model.Length);

		GameObject parent	= Util.Instantiate(driver, m_DriverLink.transform);
		// A copy of the driver prefab's null child is placed beside it under the link, and the
		// chosen model goes under that copy, turned 90 degrees about y.
		GameObject pose		= Util.Instantiate(parent.transform.Find("null").gameObject, m_DriverLink.transform);
        
		GameObject man		= Util.Instantiate(model[rand], pose.transform);
		man.transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
	}

	private void AddSpringJoint( GameObject obj, Rigidbody connectBody )
	{
		// x flips after every joint and z after each pair, giving anchors (-1,-1), (1,-1), (-1,1)
		// and (1,1) on the x-z plane: one spring per corner.
		int x = -1;
		int z = -1;
		for ( int i = 0; i < 2; i++ )
		{
			for ( int j = 0; j < 2; j++ )
			{
				SpringJoint springJoint = obj.AddComponent<SpringJoint>(); 
				springJoint.spring = 200f;
				springJoint.damper = 1f;
				springJoint.anchor = new Vector3(x, 0f, z);
				springJoint.autoConfigureConnectedAnchor = true;
				springJoint.connectedBody = connectBody;
				x = -x;
			}
			z = -z;
		}
	}

	private void OnDrawGizmos()
	{
		// Draws the body hit range as two green vertical lines in the editor, using the current
		// position only.
		Gizmos.color = Color.green;
		Gizmos.DrawLine(new Vector3(transform.position.x + m_OpenCollisionInfo.m_Min, 0), new Vector3(transform.position.x + m_OpenCollisionInfo.m_Min, 100f));
		Gizmos.DrawLine(new Vector3(transform.position.x + m_OpenCollisionInfo.m_Max, 0), new Vector3(transform.position.x + m_OpenCollisionInfo.m_Max, 100f));
	}
}
