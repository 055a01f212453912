/*
 * Measures the horizontal gap between a target marker and a spawned car. Create swaps in the model
 * for carID and copies its hit bounds. Update prints the x gap in centimeters, and OnDrawGizmos
 * draws vertical lines at the target and at both bounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarViewerMain : MonoBehaviour
{
	public int diffCentiMeter;
	public float gizmoXMin;
	public float gizmoXMax;

	public GameObject prefTarget;
	public Text text;
	
	public int carID = 1;

	private GameObject m_Car;
	private GameObject m_Target;

	void Start()
	{
		m_Target = Util.Instantiate(prefTarget, transform);
	}

	public void Create()
	{
		CarMast carMast = MasterDBManager.GetCarMast(carID);
		if (carMast == null)
		{
			Debug.LogError(string.Format("Car {0} not found.",carID));
			// An ID with no master entry leaves any previously spawned car in place.
			return;
		}

		if (m_Car != null)
		{
			Object.Destroy(m_Car);
		}
		m_Car = Util.Instantiate(MasterDBManager.GetCarModelResourceNormalBody(carID), transform);
		m_Car.transform.localRotation = Quaternion.Euler(0,-90,0);

		gizmoXMin = carMast.hitMinX;
		gizmoXMax = carMast.hitMaxX;
	}

	void Update()
	{
		if (m_Car == null || m_Target == null)
		{
			return;
		}

		Vector3 delta = m_Target.transform.position - m_Car.transform.position;
		// Meters to whole centimeters, rounded down: 0.129 gives 12 and -0.004 gives -1.
		diffCentiMeter = Mathf.FloorToInt(delta.x * 100);
		text.text = string.Format("{0} cm",diffCentiMeter);
	}

	void OnDrawGizmos()
	{
		if (m_Target != null)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(m_Target.transform.position + Vector3.up * 1000, m_Target.transform.position + Vector3.down * 1000);
		}

		if (m_Car != null)
		{
			Gizmos.color = Color.green;
			// The bounds are in centimeters and scaled by 0.01 to world units, so a bound of 150
			// draws 1.5 units from the car's origin.
			Gizmos.DrawLine(m_Car.transform.position + new Vector3(gizmoXMin * 0.01f,1000,0), m_Car.transform.position + new Vector3(gizmoXMin * 0.01f, -1000,0));
			Gizmos.DrawLine(m_Car.transform.position + new Vector3(gizmoXMax * 0.01f,1000,0), m_Car.transform.position + new Vector3(gizmoXMax * 0.01f, -1000,0));
		}
	}
}
