/*
 * Holds one car row and its list wrapper as parsed by JsonUtility. MasterDBManager looks rows up
 * by carID, hands the file names to the model loaders and filters on the two appear parameters.
 */
using System.Collections.Generic;

[System.Serializable]
public class CarMast
{
	public int carID;
	public string type;
	public string fileNameWheel;
	public string fileNameNormalBody;
	public string fileNameOpenBody;
	public string fileNameOpenParts001;
	public string fileNameOpenParts002;
	public string fileNameOpenParts003;
	public int hitMinX;
	public int hitMaxX;
	public int carMinX;
	public int carMaxX;
	public int colorR;
	public int colorG;
	public int colorB;
	/// <summary>
	/// A car can be drawn at random only when appearPrm001 is at most the score and appearPrm002 is
	/// at most the total score.
	/// </summary>
	public int appearPrm001;
	public int appearPrm002;
	public int speedScale;
	public int wheelRadius;
	public int moveType;
	public int tip;
}

[System.Serializable]
public class CarMastContainer
{
	public List<CarMast> item;
}
