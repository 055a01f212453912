/*
 * Decides what to spawn next on the road each time Create is called, and tracks the counters
 * behind that choice. Both managers must be set, through the constructor or the setters; otherwise
 * Create spawns nothing and returns None. The checks run in a fixed order: plain cars during the
 * first six opened cars, then limousines, then buffalo, then car groups, with a single car as the
 * fallback. The first branch that spawns something returns.
 */
using UnityEngine;

/*!
 *@brief	走行オブジェクト制御クラス
 */
public class RunObjCreateControl
{
	/// <summary>
	/// Buffalo threshold: more than this many spawns since the last buffalo forces one, and the
	/// random chance is 1 in value / 2 (1 in 10 here, 1 in 30 with item 2).
	/// </summary>
	const int DEFAULT_BUFFALO_VALUE = 20;	//!< 通常時のバッファロー度数
	const int ITEM2_BUFFALO_VALUE = 60;		//!< アイテム2使用時のバッファロー度数

	private CarManager m_CarMgr = null;		//!< 車生成マネージャ
	private AnimalManager m_AnimalMgr = null;//!< 動物生成マネージャ

	private float m_CamMaxX = 0;			//!< カメラX位置(ｘが大きいほど手前)
	private int m_BuffaloValue = 0;		//!< バッファロー生成に用いる度数
	private int m_BuffaloCounter = 0;		//!< バッファロー度数カウンタ
	private int m_LimousineCounter = 0;	//!< リムジンカウンタ
	/// <summary>
	/// Set when a random limousine has appeared in the current 50-count cycle.
	/// </summary>
	private bool m_LimousineCreateFlg = false;	//!< リムジン生成フラグ

	//--------------------------------------------------------------------------
	/*!
	 *@param	car_mgr	車生成マネージャ
     *@param	animal_mgr	動物生成マネージャ
	 */
	//--------------------------------------------------------------------------
	public RunObjCreateControl( CarManager car_mgr = null, AnimalManager animal_mgr = null )
	{
		m_CarMgr = car_mgr;
		m_AnimalMgr = animal_mgr;
		// World X one unit past the right screen edge, measured at the depth of the z = 0 plane.
		m_CamMaxX = Camera.main.ScreenToWorldPoint( new Vector3( Screen.width, 0, -Camera.main.transform.position.z ) ).x + 1.0f;
		m_BuffaloCounter = 0;
		m_LimousineCounter = 0;
		m_LimousineCreateFlg = false;
		m_BuffaloValue = DEFAULT_BUFFALO_VALUE;

		// Item 2 is read only here, so MainInfo must have it set before this object is built.
		if(Singleton<MainManager>.GetInstance().GetMainInfo().m_Item2Flg)
		{
			m_BuffaloValue = ITEM2_BUFFALO_VALUE;
		}
	}
	//--------------------------------------------------------------------------
	/*!
	 *@brief	車マネージャ設定
     *@param	car_mgr	車生成マネージャ
	 */
	//--------------------------------------------------------------------------
	public void SetCarMgr( CarManager car_mgr )
	{
		m_CarMgr = car_mgr;
	}
	//--------------------------------------------------------------------------
	/*!
	 *@brief	動物マネージャ設定
     *@param	animal_mgr	動物生成マネージャ
	 */
	//--------------------------------------------------------------------------
	public void SetAnimalMgr( AnimalManager animal_mgr )
	{
		m_AnimalMgr = animal_mgr;
	}
	//--------------------------------------------------------------------------
	/*!
	 *@brief	走行オブジェクト生成
     *@param	info	メイン情報
	 *@return	生成されたオブジェクトの種類(生成されていない場合は None のまま)
	 */
	//--------------------------------------------------------------------------
	public eObjType Create( MainInfo info )
	{
		eObjType type = eObjType.None;

		if(m_CarMgr == null){ return type; }
		if(m_AnimalMgr == null){ return type; }

		// Until six cars have been opened, only single cars spawn, though they still advance both
		// counters.
		if(info.OpenCar < 6 )
		{
			m_CarMgr.CreateCar( m_CamMaxX, info.OpenCar, 9999u );
			m_BuffaloCounter++;
			m_LimousineCounter++;
			return eObjType.Car;
		}
		// リムジンを生成するかどうかを調べる
		if(m_LimousineCounter >= 50)
		{
			// 50回に1回は初めに必ず作成する
			if (!m_LimousineCreateFlg)
			{
				// リムジンを１台作成する
				m_CarMgr.CreateLimousineCar(m_CamMaxX, 0u, 9999u);
				type = eObjType.Car;
				m_BuffaloCounter++;
				// A cycle with no random limousine ends with a forced one, so each cycle yields
				// exactly one limousine. Its counter restarts, but the buffalo counter still
				// advances.
				m_LimousineCounter = 0;
				return type;
			}

			// リセット
			m_LimousineCreateFlg = false;
			// Reaching 50 after a random limousine clears the flag and restarts the cycle without
			// spawning, then falls through to the checks below.
			m_LimousineCounter = 0;
		}
		else if (!m_LimousineCreateFlg)
		{
			// 一回作られていない場合にランダムに作成
			int rand = Random.Range(0, 50);
			// 1 in 50 chance per call while no limousine has appeared in this cycle.
			if (rand == 0)
			{
				// リムジンを１台作成する
				m_CarMgr.CreateLimousineCar(m_CamMaxX, 0u, 9999u);
				type = eObjType.Car;
				m_LimousineCreateFlg = true;
				m_BuffaloCounter++;
                m_LimousineCounter++;
				return type;
			}
		}
		
		// Strictly greater: with value 20, once 21 spawns have counted since the last buffalo, the
		// next call spawns one.
		if(m_BuffaloCounter > m_BuffaloValue)
		{
			m_AnimalMgr.CreateCar( m_CamMaxX, info.OpenCar );
			type = eObjType.Buffalo;		//うしゅ
			m_BuffaloCounter = 0;
			m_LimousineCounter++;
			return type;
		}

		// Integer division: 20 / 2 gives a 1 in 10 roll, and 60 / 2 a 1 in 30 roll.
		if(Random.Range( 0, m_BuffaloValue / 2 ) == 0 )
		{
			m_AnimalMgr.CreateCar( m_CamMaxX, info.OpenCar );
			type = eObjType.Buffalo;		//うしゅ
			m_BuffaloCounter = 0;
			m_LimousineCounter++;
			return type;
		}

		if(Random.Range( 0, 5 ) == 0 )
		{
			// Group size is 2 to 5, since the int max is exclusive; both counters advance by the
			// whole group.
			int num = Random.Range( 2, 6 );
			m_CarMgr.CreateMultiCar( m_CamMaxX, info.OpenCar, 9999u, num );
			type = eObjType.Car;		//くるま
			m_BuffaloCounter += num;
			m_LimousineCounter += num;
			return type;
		}

		m_CarMgr.CreateCar( m_CamMaxX, info.OpenCar, 9999u );
		type = eObjType.Car;			//くるま
		m_BuffaloCounter++;
		m_LimousineCounter++;
		return type;
	}
}
