/*
 * Maps a BGM tag to its file name, with the JsonUtility list wrapper.
 */
using System.Collections.Generic;

[System.Serializable]
public class SoundBGMMast
{
	public string tag;
	public string fileName;
}

[System.Serializable]
public class SoundBGMMastContainer
{
	public List<SoundBGMMast> item;
}
