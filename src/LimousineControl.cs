/*
 * A car whose roof is made of ten pieces that are cut away one by one as the tested x passes along
 * its body. CreateLimousine builds the normal car and the hidden pieces, and Hit swaps in the
 * opened body and mounts the pieces on its roof. LimousineMissCheck then cuts each piece once x
 * passes its threshold, and LimousineRoofCut throws it off with a burst effect.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class LimousineControl : CarControl
{
	private const int	LimousineRoof	= 10;


	private class LimousineRoofData
	{
		public bool		m_CutFlg = false;
		public GameObject	m_Roof = null;
	};

	private LimousineRoofData[]	m_Roof;

	/// <summary>
	/// Local position each roof piece takes under the opened body's roof.
	/// </summary>
	private Vector3				m_RoofPos = new Vector3(-0.1f, 0.24f, -0.6f);

	/// <summary>
	/// CreateLimousine
	/// </summary>
	/// <param name="carID"></param>
	/// <param name="spdRate"></param>
	public void CreateLimousine(int carID, float spdRate)
    {
        Create( carID, spdRate );

		//リムジンの場合は屋根の枚数分車を保持
		m_Roof = new LimousineRoofData[LimousineRoof];
		for (int i = 0; i < LimousineRoof; ++i)
		{
			m_Roof[i] = new LimousineRoofData();
            // Pieces load by index 1 to 10 and stay inactive until the first hit.
            GameObject obj = Util.Instantiate(MasterDBManager.GetCarModelResourceLimousineOpenParts001(carID, i + 1), transform);
            obj.SetActive(false);
            m_Roof[i].m_Roof = obj;
        }
    }

	public override bool Hit(float x)
	{
		//Limousine
		if (GetOpen())
		{
			return false;
		}

		//屋根すべてを取り扱う
		bool ret = Collision(x);
		if (ret)
		{
			LimousineOpen();
			GameObject roof = GetBody().transform.Find("roof").gameObject;
            
			for ( int i = 0; i < LimousineRoof; i++ )
			{
                m_Roof[i].m_Roof.SetActive(true);
                // SetParent with false keeps the piece's local values, and the next line moves
                // every piece to the same roof offset.
                m_Roof[i].m_Roof.transform.SetParent(roof.transform, false);
                m_Roof[i].m_Roof.transform.localPosition = m_RoofPos;
            }
			
		}
		return ret;
	}

	public override bool LimousineMissCheck(float x)
	{
		// MissCheck reports a full pass first; until then the roof loop runs.
		bool ret = MissCheck(x);
		if (ret)
		{
			return ret;
		}

        CollisionInfo collisionInfo = GetOpneCollisionInfo();
        // Each piece's share of the body range. Example: m_Max 2.5 and m_Min -2.5 give 0.5, so
        // piece 0 is cut once x passes the previous position minus 2, piece 4 at the previous
        // position and piece 9 at plus 2.5.
        float subtract = (Mathf.Abs(collisionInfo.m_Max) + Mathf.Abs(collisionInfo.m_Min)) / LimousineRoof;
        for (int i = 0; i < LimousineRoof; i++)
        {
            if (m_Roof[i].m_Roof != null)
            {
				// m_CutFlg keeps a piece from being cut twice.
				if (!m_Roof[i].m_CutFlg)
				{
					if (i < 5)
					{
						if (x >  m_PrevPosition.x + (-subtract * (4 - i)))
						{
							LimousineRoofCut(i);
						}
					}
					else
					{
						if (x > m_PrevPosition.x + ( subtract * (i - 4)))
						{
							LimousineRoofCut(i);
						}
					}
				}
            }
        }

		return ret;
	}

	/// <summary>
	/// 屋根を切る
	/// </summary>
	/// <param name="idx"></param>
	private void LimousineRoofCut(int idx)
	{
        // The piece moves to the car's parent and lasts six seconds, thrown by a random impulse of
        // length 20 with matching torque.
        m_Roof[idx].m_Roof.transform.SetParent(transform.parent, false);
        Destroy(m_Roof[idx].m_Roof, 6f);
		Rigidbody partRB	= Util.AddComponentOnce<Rigidbody>(m_Roof[idx].m_Roof);
		Vector3 velo		= new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 1f)).normalized * 20.0f;
		partRB.AddForceAtPosition(velo, new Vector3(0, Random.Range(-1f, 1f), Random.Range(-1f, 1f)), ForceMode.Impulse);
		partRB.AddTorque(velo, ForceMode.Impulse);
        m_Roof[idx].m_CutFlg	= true;

		// 車を開けたときのエフェクト
		GameObject explosion	= Util.Instantiate(m_EffectPref, transform.parent);
		Vector3 roofpos			= GetBody().transform.Find("roof").position;
        // The burst keeps its own spawn position, raised only by the roof height.
        explosion.transform.position = explosion.transform.position + new Vector3(0, roofpos.y, 0);
        Destroy(explosion, 2.0f);
		CarMast carMast = MasterDBManager.GetCarMast(29);
		ParticleSystem particleSystem = explosion.transform.Find("parts").gameObject.GetComponent<ParticleSystem>();
		// The particle colour comes from the master data with id 29.
		particleSystem.startColor = new Color32((byte)carMast.colorR, (byte)carMast.colorG, (byte)carMast.colorB, 255);
	}
}
