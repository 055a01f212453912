using UnityEngine;

/// <summary>
/// Singleton holding sprite arrays set in the Inspector. The static getters return the sprite at an
/// index, or null when the index is outside the array, so callers must handle a missing tab or
/// background.
/// </summary>
public class SpriteResourceMgr : Singleton<SpriteResourceMgr>
{
	[SerializeField]
	private Sprite[] m_RecordTabSprites;

	[SerializeField]
	private Sprite[] m_AchieveBgSprites;

	public static Sprite GetRecordTab(int index)
	{
		return GetInstance()._GetRecordTad(index);
	}

	public Sprite _GetRecordTad(int index)
	{
		if (index < 0 || index >= m_RecordTabSprites.Length) {
			return null;
		}

		return m_RecordTabSprites [index];
	}

	public static Sprite GetAchieveBg(int index)
	{
		return GetInstance()._GetAchieveBg(index);
	}

	public Sprite _GetAchieveBg(int index)
	{
		if (index < 0 || index >= m_AchieveBgSprites.Length) {
			return null;
		}

		return m_AchieveBgSprites [index];
	}

}
