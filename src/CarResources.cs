/*
 * Caches car prefabs loaded from the Resources folder Car, keyed by file name. PreloadAll rebuilds
 * the cache with the normal body, open body, wheel and first open part of each non-limousine
 * master, and Load fills any other key on first request.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CarResources
{
	static Dictionary<string, GameObject>		m_ResourceCache = new Dictionary<string, GameObject>();

	/// <summary>
	/// リソースのロード
	/// </summary>
	static public void PreloadAll()
	{
		// Replacing the dictionary drops every earlier entry, including ones Load added.
		m_ResourceCache	= new Dictionary<string, GameObject>();

		List<CarMast> carMastList = MasterDBManager.GetCarMastContainer().item;

		foreach (CarMast carMast in carMastList)
		{
			if (carMast.type == GameDefain.CAR_TYPE_LIMOUSI)
			{
				continue;
			}

			// Masters sharing a file name write the same key, and the last load wins.
			m_ResourceCache[carMast.fileNameNormalBody] = Resources.Load<GameObject>( string.Format( "Car/{0}", carMast.fileNameNormalBody) );
			m_ResourceCache[carMast.fileNameOpenBody] = Resources.Load<GameObject>(string.Format("Car/{0}", carMast.fileNameOpenBody));
			m_ResourceCache[carMast.fileNameWheel] = Resources.Load<GameObject>(string.Format("Car/{0}", carMast.fileNameWheel));
			m_ResourceCache[carMast.fileNameOpenParts001] = Resources.Load<GameObject>(string.Format("Car/{0}", carMast.fileNameOpenParts001));
		}
	}

	/// <summary>
	/// ロードして GameObjectを取得（リソースファイルのロードはキャッシュして一回のみ行う）
	/// </summary>
	/// <param name="key"></param>
	static public GameObject Load( string key )
	{
		// Resources.Load returns null for a missing asset, and that null is cached too, so the key
		// is not loaded again.
		if ( !m_ResourceCache.ContainsKey( key ) )
		{
			m_ResourceCache.Add( key, Resources.Load<GameObject>( string.Format( "Car/{0}", key ) ) );
		}
		return m_ResourceCache[key];
	}
}
