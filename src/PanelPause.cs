/*
 * Closes the pause panel through GameSceneController whenever the left button is held outside the
 * panel's rectangle while it is shown.
 */
using UnityEngine;

public class PanelPause : MonoBehaviour {
	public GameObject panel;    // Assign in inspector

	void Update()
		    {
		        HideIfClickedOutside();
	    }
		 
	    public void HideIfClickedOutside() 
		    {
		        // Fires on every frame the button stays held, not only on press.
		        if (Input.GetMouseButton(0) && panel.activeSelf && 
		                   !RectTransformUtility.RectangleContainsScreenPoint(
		                        panel.GetComponent<RectTransform>(), 
		                        (Vector2) Input.mousePosition, 
		                        Camera.main)) {
		            GameSceneController.instance.ClosePauseIfClickOutside();
		        }
		}
}
