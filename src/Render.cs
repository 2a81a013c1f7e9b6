/*
 * Keeps this component enabled only while its renderer is visible.
 */
using UnityEngine;

public class Render : MonoBehaviour {

    void Start () {
	}

    void OnBecameVisible()
    {
        enabled = true;
    }

    void OnBecameInvisible()
    {
        enabled = false;
    }
}
