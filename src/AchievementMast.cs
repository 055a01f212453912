/*
 * Defines one achievement row and its list wrapper; JsonUtility fills them from the
 * AchievementMast asset, and MasterDBManager filters the rows by type.
 */
using System.Collections.Generic;

[System.Serializable]
public class AchievementMast
{
	public int achieveID;
	public string tag;
	public int type;	// 1:PlayCount, 2:TotalScore, 3:MaxScore, 4:Car, 5:Achievement, 6:Combo, 7:OpenCar
	public int param;
	public int count;
	public string fileName;
}

[System.Serializable]
public class AchievementMastContainer
{
	public List<AchievementMast> item;
}
