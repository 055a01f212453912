/*
 * One localized string in Japanese and English, plus its JsonUtility list wrapper.
 */
using System.Collections.Generic;

[System.Serializable]
public class LocalTextMast
{
	public string tag;
	public string textJP;
	public string textEN;
}

[System.Serializable]
public class LocalTextMastContainer
{
	public List<LocalTextMast> item;
}
