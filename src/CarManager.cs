/*
 * Spawns cars, keeps them in three lists and answers hit, miss and spacing queries. Unhit cars sit
 * in m_CarList; HitCar opens a hit car and moves it to m_OpenList, or moves a hit limousine to
 * m_LimousineList, and CheckLimousineCollison later moves that limousine on to m_OpenList once it
 * has passed x = 0. UpdateCar destroys cars from the first two lists once they are lost behind x.
 * The lists are built in Start, so the other methods need Start to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarManager : MonoBehaviour {

	/// <summary>
	/// Speed span in km/h that CalcSpeed maps rates 0 to 1 onto.
	/// </summary>
	public const float SPEED_KMPH_MIN		= 60.0f;
	public const float SPEED_KMPH_MAX		= 160.0f;
	/// <summary>
	/// Score that CalcRate divides by to get a rate.
	/// </summary>
	public const int SPEED_SCORE_MAX		= 200;

	[SerializeField]
	GameObject			m_CarControlPref;

	[SerializeField]
	GameObject			m_LimousineControlPref;

	List<CarControl>	m_CarList;
	List<CarControl>    m_OpenList;
	List<CarControl>	m_LimousineList;

	[SerializeField]
	GameObject			m_DriverPref;

	[SerializeField]
	GameObject[]		m_DriverModelPref;

    void Start()
	{
		m_CarList		= new List<CarControl>();
        m_OpenList      = new List<CarControl>();
		m_LimousineList = new List<CarControl>();
    }

    /// <summary>
    /// 車を生成します
    /// </summary>
    public void CreateCar(float x, uint score, uint totalScore)
    {
        CarMast carMast = MasterDBManager.GetCarMastRandom(score, totalScore);

        // Subtracting carMinX puts the car's minimum extent at x: a carMinX of -200 moves the
        // origin 2 units up.
        x -= carMast.carMinX * 0.01f; //配置間調整
        CarControl car = Util.Instantiate(m_CarControlPref, new Vector3(x, 0f, 0f), Quaternion.Euler(0, -90, 0), transform).GetComponent<CarControl>();
		car.Create(carMast.carID, CalcRate(score));
        m_CarList.Add(car);
    }

	/// <summary>
	/// リムジンを生成
	/// </summary>
	/// <param name="x"></param>
	/// <param name="score"></param>
	public void CreateLimousineCar(float x, uint score, uint totalScore)
	{
        //リムジン
        CarMast carMast = MasterDBManager.GetCarMast(29);

        x -= carMast.carMinX * 0.01f; //配置間調整
		LimousineControl car = Util.Instantiate(m_LimousineControlPref, new Vector3(x, 0f, 0f), Quaternion.Euler(0, -90, 0), transform).GetComponent<LimousineControl>();
		car.CreateLimousine(carMast.carID, CalcRate(score));
        // Limousines start in m_CarList like other cars, so HitCar handles their first hit.
        m_CarList.Add(car);
    }

	/// <summary>
	/// 複数車両を生成
	/// </summary>
	public void CreateMultiCar(float x, uint score, uint totalScore, int num)
	{
        CarMast carMast = MasterDBManager.GetCarMastRandom(score, totalScore);

        x -= carMast.carMinX * 0.01f; //配置間調整
        CarControl car = Util.Instantiate(m_CarControlPref, new Vector3(x, 0f, 0f), Quaternion.Euler(0, -90, 0), transform).GetComponent<CarControl>();
		car.Create(carMast.carID, CalcRate(score));
		m_CarList.Add(car);

		// Each further car uses the same master, one car length plus 5 units further along x:
		// carMinX -200 and carMaxX 200 put origins 9 units apart. A num of 0 or 1 still yields one
		// car.
		for (int i = 1; i < num; i++)
		{
			x = x + ( Mathf.Abs(carMast.carMinX) + Mathf.Abs(carMast.carMaxX) ) * 0.01f + 5f;
            CarControl _car = Util.Instantiate(m_CarControlPref, new Vector3(x, 0f, 0f), Quaternion.Euler(0, -90, 0), transform).GetComponent<CarControl>();

			_car.Create(carMast.carID, CalcRate(score));

			m_CarList.Add(_car);
		}
	}

	/// <summary>
	/// 車オブジェクトを破棄します
	/// </summary>
	public void UpdateCar( float x )
	{
		// Counting down keeps RemoveAt from shifting entries not yet visited.
		for ( int i = m_CarList.Count - 1; i >= 0; --i )
		{
			if ( m_CarList[i].Lost(x) )
			{
				Destroy( m_CarList[i].gameObject );
				m_CarList.RemoveAt( i );
			}
		}

		for ( int i = m_OpenList.Count - 1; i >= 0; --i )
		{
			if ( m_OpenList[i].Lost(x) )
			{
				Destroy( m_OpenList[i].gameObject );
				m_OpenList.RemoveAt( i );
			}
		}
	}

	/// <summary>
	/// リムジンの当たりチェッ
	/// </summary>
	public bool CheckLimousineCollison()
	{
		// Only the first limousine is examined, since both branches return. It gives true while
		// that limousine has not passed x = 0; on the pass it moves to m_OpenList with a driver
		// attached and gives false. An empty list gives false.
		for (int i = 0; i < m_LimousineList.Count; i++ )
		{
			if ( m_LimousineList[i].LimousineMissCheck( 0 ) )
			{
                m_OpenList.Add( m_LimousineList[i] );

				// ドライバー搭乗
				GameObject man	= Util.Instantiate(m_DriverPref, m_LimousineList[i].transform);
				man.transform.localPosition = new Vector3(-0.2f, 0, -1f);

                m_LimousineList.RemoveAt(i);
				return false;
			}
			else
			{
				// リムジンの当たり
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 車の当たり判定
	/// </summary>
	public CarControl HitCar( float x )
	{
		// At most one car is hit per call, and the scan runs from the newest car down.
		for ( int i = m_CarList.Count - 1; i >= 0; --i )
		{
			if ( m_CarList[i].Hit( x ) )
			{
                CarControl carControl = m_CarList[i];

                CarMast carMast = MasterDBManager.GetCarMast(carControl.GetID());

                // A hit limousine is not opened here; it waits in m_LimousineList for its roof
                // cuts and the pass check.
                if (carMast.type == GameDefain.CAR_TYPE_LIMOUSI)
                {
                    m_LimousineList.Add(m_CarList[i]);
                }
                else
                {
                    // Open has to run before CreateDriver, which uses the driver link Open finds.
                    m_CarList[i].Open();

                    // ドライバー生成
                    m_CarList[i].CreateDriver(m_DriverPref, m_DriverModelPref);

                    m_OpenList.Add(m_CarList[i]);
                }

                m_CarList.RemoveAt(i);

				return carControl;
			}
		}
		return null;
	}

	/// <summary>
	/// リムジンの当たり判定
	/// </summary>
	public CarControl HitLimousine( float x )
	{
		for ( int i = 0; i < m_LimousineList.Count; i++ )
		{
			// Returns the first limousine whose body range spans x, or null.
			if ( m_LimousineList[i].Collision( x ) )
			{
                return m_LimousineList[i];
            }
		}

		return null;
	}

	/// <summary>
	/// ミスチェック
	/// </summary>
	public bool MissCheck(float x)
	{
		for (int i = m_CarList.Count - 1; i >= 0; --i)
		{
			// True when any unhit car has passed x without being hit; each car reports this once
			// through its own flag.
			if ( m_CarList[i].MissCheck(x) )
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
        // True only when all three lists are empty.
        return (m_CarList.Count <= 0) && ( m_OpenList.Count <= 0 ) && (m_LimousineList.Count <= 0);
    }

    /// <summary>
    /// スコアからスピードレートを計算
    /// </summary>
    float CalcRate(uint score)
	{
		//BPM毎で調整
		score = (score / 15u) * 15u;

		// The score is first rounded down to a multiple of 15: 107 becomes 105, a rate of 0.525.
		// Rate 1 needs a score of at least 210, since 200 rounds to 195 and gives 0.975.
		return Mathf.Clamp01((float)score / SPEED_SCORE_MAX);
	}

	/// <summary>
	/// レートからスピードを計算
	/// </summary>
	static public float CalcSpeed( float rate )
	{
          // Example: rate 0.5 gives 110 km/h, which becomes about 30.56 m/s.
          float km_per_h  = Mathf.Lerp( SPEED_KMPH_MIN, SPEED_KMPH_MAX, rate );
		// km/h -> m/s
          float m_per_s   = km_per_h / 3600 * 1000;
		return m_per_s;
	}
	
	// 自分の後ろを近い車と衝突しない速さを返す
	public float KeepCarSpaceSpeed( CarControl target )
	{
		// Every car from all three lists is a candidate, opened ones included.
		List<CarControl> list = new List<CarControl>();

		for ( int i = 0; i < m_OpenList.Count; i++ )
		{
			list.Add( m_OpenList[i] );
		}
		for ( int i = 0; i < m_LimousineList.Count; i++ )
		{
			list.Add( m_LimousineList[i] );
		}
		for ( int i = 0; i < m_CarList.Count; i++ )
		{
			list.Add( m_CarList[i] );
		}

		// 対象の車が自分しかいない場合は速くなっても無意味なので空を返す
		if ( list.Count <= 1 )
		{
			return 0.0f;
		}

		float carSpeed	= 0f;
		for ( int i = 0; i < list.Count; i++ )
		{
			if ( list[i] != target )
			{
				// X座標が自分より右にある場合は影響なしとする
				if( target.transform.position.x < list[i].transform.position.x )
				{
                    CarMast target_carMast = MasterDBManager.GetCarMast(target.GetID());
                    CarMast list_carMast = MasterDBManager.GetCarMast(list[i].GetID());

                    // 自分の最大幅と前車の最小幅までの長さを調べる
                    float targetMaxX	= target.transform.position.x + Mathf.Abs( target_carMast.carMaxX * 0.01f );
					float listMinX		= list[i].transform.position.x - Mathf.Abs( list_carMast.carMinX * 0.01f );
					// The gap runs from the target's positive extent to the follower's negative
					// extent, and counts as zero when they overlap.
					float subtract		= 0f;
					if ( targetMaxX > listMinX )
					{
						// 重なってたら別の割合が出て、マイナスなら意味がない
						subtract = 0f;
					}
					else
					{
						subtract = Mathf.Abs( targetMaxX - listMinX );
					}

					// 調整して最大値を出す
					float ratio = 2.0f;
					float speed	= list[i].GetCurrentSpeed();
					// The floor falls from the follower's speed at gap 0 to zero at gap 2 or more:
					// a gap of 1 behind a car doing 20 gives 10.
					float ret	= Mathf.Lerp( speed, 0f, subtract / ratio );

					// 現在出てる一番大きい数字よりでかかったら入れ替える
					if ( ret > carSpeed )
					{
						// The largest floor over all followers wins.
						carSpeed = ret;
					}
				}
			}
		}
		// 衝突する車がない場合は空を入れておく
		return carSpeed;
	}
}
