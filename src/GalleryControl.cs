/*
 * Fills a row of scenery items from randomly chosen prefabs, parented to this object. Awake places
 * three at fixed x positions, and each Create call adds one more at a random x. Every spawned item
 * is also added to m_Gallery.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalleryControl : MonoBehaviour {
	[SerializeField]
	private GameObject[] m_GalleryPrefs;

	private List<GameObject> m_Gallery;

	private float MIN_GALLERY_POS_X = -5.4f;
	private float MAX_GALLERY_POS_X = 5.4f;
	private float MIN_GALLERY_POS_Z = 3.75f;

	void Awake () {
		m_Gallery = new List<GameObject>();
		// Random.Range with ints excludes the max, so r is always a valid index, provided
		// m_GalleryPrefs holds at least one prefab.
		int r = Random.Range(0, m_GalleryPrefs.Length);
		GameObject item0 = Util.Instantiate(m_GalleryPrefs[r], new Vector3(4.11f, 0.0f, 3.74f), Quaternion.identity, transform);
		m_Gallery.Add(item0);

		r = Random.Range(0, m_GalleryPrefs.Length);
		GameObject item1 = Util.Instantiate(m_GalleryPrefs[r], new Vector3(-2.24f, 0.0f, 3.74f), Quaternion.identity, transform);
		m_Gallery.Add(item1);

		r = Random.Range(0, m_GalleryPrefs.Length);
		GameObject item2 = Util.Instantiate(m_GalleryPrefs[r], new Vector3(-3.81f, 0.0f, 3.74f), Quaternion.identity, transform);
		m_Gallery.Add(item2);
	}

	public void Create () {
		int r = Random.Range(0, m_GalleryPrefs.Length);
		float x = Random.Range(MIN_GALLERY_POS_X,MAX_GALLERY_POS_X);
		// Float Random.Range includes both ends, so x spans -5.4 to 5.4 and z lands within 0.01 of
		// 3.75.
		float z = MIN_GALLERY_POS_Z + Random.Range(-0.01f,0.01f);
		GameObject item0 = Util.Instantiate(m_GalleryPrefs[r], new Vector3(x, 0.0f, z), Quaternion.identity, transform);
		m_Gallery.Add(item0);
	}
}
