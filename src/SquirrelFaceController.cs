/*
 * Moves this object toward a target in its parent's local space when enabled, then plays its End
 * animation and destroys it five seconds later.
 */
using UnityEngine;
using System.Collections;

public class SquirrelFaceController : MonoBehaviour {

	public Transform targetPosition;

	void OnEnable()
	{
		float distance = Vector2.Distance (new Vector2 (this.transform.position.x, this.transform.position.y), new Vector2 (targetPosition.position.x, targetPosition.position.y));
		// Speed is 70 units per second in the XY plane: 140 units take 2 s.
		float duration = distance / 70.0f;
		this.moveToLocal (this.transform.parent == null ? targetPosition.position : this.transform.parent.InverseTransformPoint (targetPosition.position), duration, new Vector3 (), this.Finish());
	}

	IEnumerator Finish()
	{
		Animator anim = this.GetComponent<Animator>();
		anim.Play ("End");
		yield return new WaitForSeconds (5);
		Destroy (this.gameObject);
	}

	public void moveToLocal(Vector3 destination, float duration, Vector3 manipulate = new Vector3(), IEnumerator nextAction = null)
	{
		// Stops any running move first, so only one tween runs at a time.
		this.StopAllCoroutines();
		this.StartCoroutine(this.tweenToLocal(destination, duration, manipulate, nextAction));
	}

    private IEnumerator tweenToLocal(Vector3 destination, float duration, Vector3 manipulate = new Vector3(), IEnumerator nextAction = null)
	{
		float timeThrough = 0.0f;
		Vector3 initialPosition = this.transform.localPosition;
		// Lerp clamps at 1, so once duration has passed the object sits on the destination and the
		// loop ends; the assignment after the loop closes any remaining gap under 0.1.
		while (Vector3.Distance(this.transform.localPosition, destination) >= 0.1f)
		{
			timeThrough += Time.deltaTime;
			Vector3 target = Vector3.Lerp(initialPosition, destination, timeThrough / duration);
			this.transform.localPosition = target;
			yield return null;
		}
        this.transform.localPosition = destination;
        if (nextAction != null)
		{
            this.StartCoroutine(nextAction);
        }
	}
}
