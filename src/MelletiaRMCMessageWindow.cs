/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class MelletiaRMCMessageWindow : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
