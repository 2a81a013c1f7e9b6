/*
 * Moves its object to a point in world or local space over a set time, with the path bent by an
 * optional offset, and sets it exactly on the point at the end. moveTo and moveToLocal first stop
 * every coroutine on this component, so a new move replaces one still running.
 */
using UnityEngine;
using System.Collections;

/// <summary>Tweens its object to a destination over a duration, ending exactly there.</summary>
public class MovingQueue : MonoBehaviour
{
    public void moveTo(Vector3 destination, float duration, Vector3 manipulate = new Vector3())
    {
        StopAllCoroutines();
        StartCoroutine(tweenTo(destination, duration, manipulate));
    }

    public void moveToLocal(Vector3 destination, float duration, Vector3 manipulate = new Vector3())
    {
        StopAllCoroutines();
        StartCoroutine(tweenToLocal(destination, duration, manipulate));
    }

    /// <summary>
    /// Returns the routine without starting it, so a caller can yield it inside its own coroutine
    /// and wait for the move to end; moveTo instead returns at once.
    /// </summary>
    public IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = new Vector3())
    {
        return tween(destination, duration, manipulate, false);
    }

    public IEnumerator tweenToLocal(Vector3 destination, float duration, Vector3 manipulate = new Vector3())
    {
        return tween(destination, duration, manipulate, true);
    }

    IEnumerator tween(Vector3 destination, float duration, Vector3 manipulate, bool local)
    {
        Vector3 initialPosition = local ? transform.localPosition : transform.position;
        float timeThrough = 0.0f;
        while (timeThrough < duration)
        {
            timeThrough += Time.deltaTime;
            // manipulate bends the path: it is added most at half the duration.
            Vector3 target = Vector3.Lerp(initialPosition, destination, timeThrough / duration)
                + Vector3.Lerp(Vector3.zero, manipulate, Mathf.PingPong(timeThrough, duration / 2));
            if (local)
                transform.localPosition = target;
            else
                transform.position = target;
            yield return null;
        }
        // The last step seldom lands exactly on duration, so the object is placed on destination
        // here. A duration of 0 or less skips the loop and jumps straight there.
        if (local)
            transform.localPosition = destination;
        else
            transform.position = destination;
    }
}
