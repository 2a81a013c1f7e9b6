/*
 * Shows a smoothed frame rate. Update keeps an exponential average of frame time, and the
 * coroutine writes FPS and milliseconds every half second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class fpsdisplay1 : MonoBehaviour {

	float deltaTime = 0.0f;
	float fps = 0.0f;
	float msec = 0.0f;
	public Text textui;
	IEnumerator Start()
	{
		while(true)
		{
			msec = deltaTime * 1000.0f;
			fps = 1.0f / deltaTime;
			textui.text = "FPS: " + string.Format("{1:0.} fps ({0:0.0} ms)", msec, fps);
			yield return new WaitForSeconds(0.5f);
		}
		
	}
	
	void Update()
	{
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
}
