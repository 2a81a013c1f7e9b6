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

    public IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = new Vector3())
    {
        Vector3 initialPosition = transform.position;
        float timeThrough = 0.0f;
        while (timeThrough < duration)
        {
            timeThrough += Time.deltaTime;
            // manipulate bends the path: it is added most at half the duration.
            transform.position = Vector3.Lerp(initialPosition, destination, timeThrough / duration)
                + Vector3.Lerp(Vector3.zero, manipulate, Mathf.PingPong(timeThrough, duration / 2));
            yield return null;
        }
        transform.position = destination;
    }

    public IEnumerator tweenToLocal(Vector3 destination, float duration, Vector3 manipulate = new Vector3())
    {
        Vector3 initialPosition = transform.localPosition;
        float timeThrough = 0.0f;
        while (timeThrough < duration)
        {
            timeThrough += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(initialPosition, destination, timeThrough / duration)
                + Vector3.Lerp(Vector3.zero, manipulate, Mathf.PingPong(timeThrough, duration / 2));
            yield return null;
        }
        transform.localPosition = destination;
    }
}
