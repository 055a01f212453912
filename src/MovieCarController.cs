/*
 * Drives one showcase car. Create builds the wheel and body models from the car master, and
 * RunStart places the car just past the right screen edge and activates it. Update then slides the
 * car left at a fixed speed and spins its four wheels. Awake deactivates the object, so nothing
 * moves before RunStart.
 */
using UnityEngine;

public class MovieCarController : MonoBehaviour
{
	protected Vector3 m_PrevPosition;
	private int m_CarID;
	private GameObject m_CarBody;
	private GameObject m_CarWheel;
	private float m_CurrSpeed;
	private float m_WheelRadius;
	private Transform m_WheelRR;
	private Transform m_WheelRL;
	private Transform m_WheelFR;
	private Transform m_WheelFL;

	public int CarID { get { return m_CarID; } }
	
	private void Awake()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		m_PrevPosition = transform.position;

		float xoffset = -m_CurrSpeed * GameTime.deltaTime;
		transform.position = m_PrevPosition + new Vector3( xoffset, 0.0f, 0.0f);

		// For any nonzero speed, m_CurrSpeed / m_CurrSpeed is 1, so the factor is 1. Each wheel
		// then turns speed × deltaTime × wheelRadius degrees per frame.
		float rotateZ = -m_CurrSpeed * GameTime.deltaTime * (1.0f + (1.0f - m_CurrSpeed / m_CurrSpeed));
		m_WheelRR.transform.Rotate(new Vector3(-rotateZ * m_WheelRadius, 0.0f, 0.0f));
		m_WheelRL.transform.Rotate(new Vector3(-rotateZ * m_WheelRadius, 0.0f, 0.0f));
		m_WheelFR.transform.Rotate(new Vector3(-rotateZ * m_WheelRadius, 0.0f, 0.0f));
		m_WheelFL.transform.Rotate(new Vector3(-rotateZ * m_WheelRadius, 0.0f, 0.0f));
	}
	
	public void Create(int carID)
	{
		m_CarID = carID;
		
		var car = MasterDBManager.GetCarMast(CarID);
		
		m_CarWheel = Util.Instantiate(MasterDBManager.GetCarModelResourceWheel(CarID), transform);
		m_WheelRR = m_CarWheel.transform.Find("rr");
		m_WheelRL = m_CarWheel.transform.Find("rl");
		m_WheelFR = m_CarWheel.transform.Find("fr");
		m_WheelFL = m_CarWheel.transform.Find("fl");
		
		m_CarBody = Util.Instantiate(MasterDBManager.GetCarModelResourceNormalBody(CarID), m_CarWheel.transform.Find("body"));
		
		m_WheelRadius = car.wheelRadius;
		
		// About 13.33 units per second, which is 0.22 units per frame at 60 fps.
		m_CurrSpeed = 800.0f / 60.0f;
	}

	public void RunStart()
	{
		var car = MasterDBManager.GetCarMast(CarID);

		// 車のスポーン位置
		var loc = UnityEngine.Camera.main.ScreenToWorldPoint(
			new Vector3(
				UnityEngine.Screen.width,
				0,
				-UnityEngine.Camera.main.transform.position.z)).x + 1.0f;

		// carMinX is in hundredths of a unit. With the screen edge at 5 and carMinX at -250, loc
		// is 6 and spawnX is 8.5.
		var spawnX = loc - car.carMinX * 0.01f;

		var tf = gameObject.transform;
		var p = tf.localPosition;
		p.x = spawnX;
		tf.localPosition = p;

		gameObject.SetActive (true);
	}
}
