/*
 * Runs a looping parade of cars. Start centers the background and creates one MovieCarController
 * per ID. Each frame, CheckRun starts the next car, wrapping back to the first, once the current
 * car has travelled far enough; a mouse click restarts the current car. m_CarIDList needs at least
 * one ID, and every ID must exist in the car master.
 */
using UnityEngine;

public class MovieController : MonoBehaviour
{
	public GameObject m_BgPref;
	public GameObject m_CarControllPref;
	public int[] m_CarIDList;
	private MovieCarController[] m_CarList;
	private float m_CamMaxX;
	private int m_LastStartCarIndex;
	
	private void Awake()
	{
		CarResources.PreloadAll();
		
		m_CamMaxX = UnityEngine.Camera.main.ScreenToWorldPoint(
			new Vector3(
				UnityEngine.Screen.width,
				0,
				-UnityEngine.Camera.main.transform.position.z)).x + 1.0f;

		m_LastStartCarIndex = 0;
	}
	
	private void Start()
	{
		var bg = Util.Instantiate(m_BgPref, transform);
		var bgCenter = Util.Find(bg.transform, "guspump").GetComponent<Renderer>().bounds.center;
		// Shifts the background so the center of the guspump renderer's bounds sits at x 0.
		bg.transform.position = new Vector3(-bgCenter.x, 0.0f, 0.0f);

		// 生成
		m_CarList = new MovieCarController[m_CarIDList.Length];
		for (int i = 0; i < m_CarIDList.Length; i++)
		{
			var carMast = MasterDBManager.GetCarMast(m_CarIDList [i]);
				var pos = m_CamMaxX - carMast.carMinX * 0.01f;
				m_CarList[i] = Util.Instantiate(m_CarControllPref, new Vector3(pos, 0.0f, 0.0f), Quaternion.Euler(0.0f, -90.0f, 0.0f), transform).
					AddComponent<MovieCarController>();
				m_CarList[i].Create(carMast.carID);
		}
	}
	
	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			m_CarList[m_LastStartCarIndex].RunStart();
		}

		CheckRun();
	}

	private void CheckRun()
	{
		var carMast = MasterDBManager.GetCarMast(m_CarList[m_LastStartCarIndex].CarID);
		var baseX = m_CamMaxX - carMast.carMinX * 0.01f;
		var currX = m_CarList[m_LastStartCarIndex].transform.localPosition.x;

		// The threshold is the car's length plus 6 units: carMinX -250 and carMaxX 250 give 5 + 6
		// = 11.
		if (Mathf.Abs(baseX - currX) > (carMast.carMaxX - carMast.carMinX) * 0.01f + 6.0f)
		{
			m_LastStartCarIndex++;
			if(m_LastStartCarIndex >= m_CarList.Length) {
				m_LastStartCarIndex = 0;
			}

			m_CarList[m_LastStartCarIndex].RunStart();
		}
	}
}
