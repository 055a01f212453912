/*
 * Loads six JSON master tables from Resources into containers held by a singleton, then serves
 * static lookups over them. Awake runs LoadAll, so every static getter depends on that instance
 * having woken first. Lookups are linear scans: List.Find yields null when nothing matches and
 * FindAll yields an empty list. Car getters pass file names to CarResources, and text getters pick
 * Japanese or English from the device's system language.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterDBManager : Singleton<MasterDBManager>
{
	public AchievementMastContainer m_AchievementMast;
	public CarMastContainer m_CarMast;
	public ItemMastContainer m_ItemMast;
	public LocalTextMastContainer m_LocalTextMast;
	public SoundBGMMastContainer m_SoundBGMMast;
	public SoundSEMastContainer m_SoundSEMast;
	
	public SystemLanguage m_Language = SystemLanguage.Japanese;
	
	public void LoadAll()
	{
		m_AchievementMast = Load<AchievementMastContainer>("AchievementMast");
		m_CarMast = Load<CarMastContainer>("CarMast");
		m_ItemMast = Load<ItemMastContainer>("ItemMast");
		m_LocalTextMast = Load<LocalTextMastContainer>("LocalTextMast");
		m_SoundBGMMast = Load<SoundBGMMastContainer>("SoundBGMMast");
		m_SoundSEMast = Load<SoundSEMastContainer>("SoundSEMast");
	}

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad();
		
		LoadAll();
	}
	
	private T Load<T>(string name)
	{
		// Reads Resources/DB/<name>, for example DB/CarMast. If the asset is absent,
		// Resources.Load gives null and reading .text throws. JsonUtility needs an object at the
		// JSON root, which is why each table sits in a container with an item array.
		TextAsset textAsset = Resources.Load<TextAsset>(string.Format("DB/{0}", name));
		return JsonUtility.FromJson<T>(textAsset.text);
	}

	public static AchievementMastContainer GetAchieveContainer()
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast;
	}
	/// <summary>
	/// Returns the first row with that achieveID, or null if no row has it.
	/// </summary>
	public static AchievementMast GetAchieveMast(int id)
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast.item.Find(x => x.achieveID == id);
	}
	/// <summary>
	/// Keeps type 1 rows. The sibling getters below differ only in the type code they keep,
	/// matching the codes listed on AchievementMast.type.
	/// </summary>
	public static List<AchievementMast> GetAllPlayCountAchieveMast()
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast.item.FindAll(x => x.type == 1);
	}
	public static List<AchievementMast> GetAllTotalScoreAchieveMast()
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast.item.FindAll(x => x.type == 2);
	}
	public static List<AchievementMast> GetAllMaxScoreAchieveMast()
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast.item.FindAll(x => x.type == 3);
	}
	public static List<AchievementMast> GetAllCarAchieveMast()
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast.item.FindAll(x => x.type == 4);
	}
	public static List<AchievementMast> GetAllAchievementAchieveMast()
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast.item.FindAll(x => x.type == 5);
	}
	/// <summary>
	/// Keeps the type 4 rows whose param equals carid.
	/// </summary>
	public static List<AchievementMast> GetCarAchieveMast(int carid)
	{
		var list = GetAllCarAchieveMast();
		return list.FindAll(x => x.param == carid);
	}
	public static List<AchievementMast> GetAllComboAchieveMast()
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast.item.FindAll(x => x.type == 6);
	}
	public static List<AchievementMast> GetAllTotalOpenCarAchieveMast()
	{
		return Singleton<MasterDBManager>.GetInstance().m_AchievementMast.item.FindAll(x => x.type == 7);
	}
	
	public static CarMastContainer GetCarMastContainer()
	{
		return Singleton<MasterDBManager>.GetInstance().m_CarMast;
	}
	public static CarMast GetCarMast(int id)
	{
		return Singleton<MasterDBManager>.GetInstance().m_CarMast.item.Find(x => x.carID == id);
	}
	/// <summary>
	/// Filters on both appear thresholds, then picks one match uniformly. With 3 matches,
	/// Random.Range(0, 3) yields 0, 1 or 2, because its int upper bound is exclusive. The int
	/// fields are compared with the uint arguments through long, so a negative threshold always
	/// qualifies. Returns null when no car qualifies.
	/// </summary>
	public static CarMast GetCarMastRandom(uint score, uint totalScore = 999999)
	{
		var container = Singleton<MasterDBManager>.GetInstance();
		var list = container.m_CarMast.item.FindAll(x => x.appearPrm001 <= score && x.appearPrm002 <= totalScore);
		if (list.Count <= 0) { return null; }
		int randomIdx = UnityEngine.Random.Range(0, list.Count);
		return list[randomIdx];
	}
	
	// モデルデータを取得
	public static GameObject GetCarModelResourceWheel(int id)
	{
		// Each model getter returns null for an unknown id before reaching CarResources.
		CarMast data = GetCarMast(id);
		if (data == null){return null;}
		return CarResources.Load(data.fileNameWheel);
	}
	
	public static GameObject GetCarModelResourceNormalBody(int id)
	{
		CarMast data = GetCarMast(id);
		if (data == null){return null;}
		return CarResources.Load(data.fileNameNormalBody);
	}
	
	public static GameObject GetCarModelResourceOpenBody(int id)
	{
		CarMast data = GetCarMast(id);
		if (data == null){return null;}
		return CarResources.Load(data.fileNameOpenBody);
	}
	
	public static GameObject GetCarModelResourceOpenParts001(int id)
	{
		CarMast data = GetCarMast(id);
		if (data == null){return null;}
		return CarResources.Load(data.fileNameOpenParts001);
	}
	
	public static GameObject GetCarModelResourceOpenParts002(int id)
	{
		CarMast data = GetCarMast(id);
		if (data == null){return null;}
		return CarResources.Load(data.fileNameOpenParts002);
	}
	
	public static GameObject GetCarModelResourceOpenParts003(int id)
	{
		CarMast data = GetCarMast(id);
		if (data == null){return null;}
		return CarResources.Load(data.fileNameOpenParts003);
	}
	
	// カーモデルデータでトランクルームのみ2種類あり
	// 以下のtypeCarのものが対象
	// CarID.LIMOUSI02,
	// CarID.LIMOUSI03,
	// CarID.LIMOUSI04,
	// CarID.LIMOUSI05,
	public static GameObject GetCarModelResourceLimousineOpenParts001(int id, int num)
	{
		CarMast data = GetCarMast(id);
		if (data == null){return null;}
		if (data.type != GameDefain.CAR_TYPE_LIMOUSI){return null;}
		// Builds Car/<OpenParts001 name>_<num as two digits>; num 3 gives the suffix _03. It loads
		// straight from Resources rather than through CarResources, and cars of any other type get
		// null.
		return Resources.Load<GameObject>(string.Format("Car/{0}_{1:D2}", data.fileNameOpenParts001, num));
	}

	public static string GetLocalText(TextTag tag)
	{
		// The tag's integer value is used as a list index, so the LocalTextMast rows must follow
		// enum order. This guard allows 0 to 380, and the row's tag field is never compared. An
		// out-of-range tag returns an empty string.
		if ((int)tag < 0 || (int)tag >= 381)
		{
			Debug.LogError("TAG Error: " + tag.ToString());
			return string.Empty;
		}

		MasterDBManager container = Singleton<MasterDBManager>.GetInstance();
		LocalTextMast data = container.m_LocalTextMast.item[(int)tag];
		// Any system language other than Japanese falls back to the English text.
		if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			return data.textJP;
		} else
		{
			return data.textEN;
		}
	}

	/// <summary>
	/// Looks the row up by its tag string rather than by position, so row order does not matter
	/// here. An unknown tag yields an empty string.
	/// </summary>
	public static string GetLocalText(string tag)
	{
		MasterDBManager container = Singleton<MasterDBManager>.GetInstance();
		LocalTextMast data = container.m_LocalTextMast.item.Find(x => x.tag == tag);
		if (data == null)
		{
			Debug.LogError("TAG Error: " + tag);
			return string.Empty;
		}

		if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			return data.textJP;
		} else
		{
			return data.textEN;
		}
	}

	public static ItemMast GetItemMast(int id)
	{
		return Singleton<MasterDBManager>.GetInstance().m_ItemMast.item.Find(x => x.itemID == id);
	}
	
	/// <summary>
	/// Both sound getters return the file name for a tag, or an empty string when the tag is
	/// missing.
	/// </summary>
	public static string GetSoundBGMFileName(string tag)
	{
		MasterDBManager container = Singleton<MasterDBManager>.GetInstance();
		SoundBGMMast data = container.m_SoundBGMMast.item.Find(x => x.tag == tag);
		if (data == null)
		{
			Debug.LogError("TAG Error: " + tag);
			return string.Empty;
		}
		
		return data.fileName;
	}
	
	public static string GetSoundSEFileName(string tag)
	{
		MasterDBManager container = Singleton<MasterDBManager>.GetInstance();
		SoundSEMast data = container.m_SoundSEMast.item.Find(x => x.tag == tag);
		if (data == null)
		{
			Debug.LogError("TAG Error: " + tag);
			return string.Empty;
		}

		return data.fileName;
	}
}
