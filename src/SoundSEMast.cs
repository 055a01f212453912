/*
 * Maps a sound-effect tag to its file name, with the JsonUtility list wrapper.
 */
using System.Collections.Generic;

[System.Serializable]
public class SoundSEMast
{
	public string tag;
	public string fileName;
}

[System.Serializable]
public class SoundSEMastContainer
{
	public List<SoundSEMast> item;
}
