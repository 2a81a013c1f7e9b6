/*
 * Waits four seconds after the scene starts, then loads HomeScene.
 */
using UnityEngine;
using System.Collections;

public class LoadingController : MonoBehaviour {

	void Start () {
	  StartCoroutine(LoadLevelByFade());
	}

	IEnumerator LoadLevelByFade()
	{
	    yield return new WaitForSeconds(4);
	    Application.LoadLevel("HomeScene");
	}
}
