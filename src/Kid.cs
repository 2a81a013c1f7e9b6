/*
 * Drives a character that faces according to which screen edge it is nearer, and on Move flies it
 * toward a random height at x = ±3 with a random flight animation, then snaps it to idle, plays
 * the save animation and may flag the level complete. Awake caches scene objects and the
 * transform, Start runs the facing coroutine, and Move starts tweenTo, which in turn starts
 * NonActiveObj and ShowBabySave. Only Children[1] receives animations, and the destination field
 * is shared between Move and NonActiveObj.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class Kid : MonoBehaviour
{

    public SkeletonAnimation[] Children;
    public Transform _transform;
    public GameObject kitList;
    public GameObject babysaved;

    Vector3 destination;
    float finallyY;
    float distance1;
    float distance2;

    void Awake()
    {
        // Both objects are found by name, so SetParent and ShowBabySave rely on them existing in
        // the scene when Awake runs.
        kitList = GameObject.Find("KitList");
        babysaved = GameObject.Find("BabySaved");
        _transform = gameObject.transform;        
    }

    void Start()
    {
        StartCoroutine(ActiveNormalState());
    }

    void SetPosition()
    {
        _transform.position = _transform.position;
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator ActiveNormalState()
    {
        yield return new WaitForSeconds(0.05f);
        Vector3 leftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.5f, 1f));
        Vector3 rightPoint = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0.5f, 1f));
        // distance1 is to the left edge at mid-height and distance2 to the right; when the left
        // edge is farther the x scale is forced positive, otherwise negative, so the sign follows
        // which half of the screen the character is in.
        distance1 = Vector3.Distance(this.transform.position, leftPoint);
        distance2 = Vector3.Distance(this.transform.position, rightPoint);

        if (this.distance1 > this.distance2)
        {
            if (this.transform.localScale.x < 0)
            {
                this.transform.localScale = new Vector3(-this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
            }
        }
        else
        {
            if (this.transform.localScale.x > 0)
            {
                this.transform.localScale = new Vector3(-this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
            }
        }

        Children[1].AnimationName = "idle";
        Children[1].loop = true;
        Children[1].Reset();
    }

    public void Move()
    {
        Children[0].GetComponent<MeshRenderer>().enabled = false;
        Children[1].GetComponent<MeshRenderer>().enabled = true;
        
        Vector3 leftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.5f, 1f));
        Vector3 rightPoint = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0.5f, 1f));
        distance1 = Vector3.Distance(this.transform.position, leftPoint);
        distance2 = Vector3.Distance(this.transform.position, rightPoint);

        // Float Random.Range includes both ends of the range.
        finallyY = UnityEngine.Random.Range(-3.38f, 3.24f);
        if (this.distance1 > this.distance2)
        {

            // Farther from the left edge means flying to x = 3, otherwise to x = -3.
            this.destination = new Vector3(3f, this.finallyY, 0);
            if (this.transform.localScale.x < 0)
            {
                this.transform.localScale = new Vector3(-this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
            }
        }
        else
        {
            if (this.transform.localScale.x > 0)
            {
                this.transform.localScale = new Vector3(-this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
            }

            this.destination = new Vector3(-3f, this.finallyY, 0);
        }

        // The drop happens before measuring, so the tween's distance and start point use the
        // lowered position.
        _transform.position += new Vector3(0, -0.3f, 0);
        
        var distance3 = Vector3.Distance(_transform.position, this.destination);
        // Travel at 4 units per second: a 6-unit trip gives 1.5 s, after the 0.9 s delay passed to
        // tweenTo.
        var duration = distance3/4;
        StartCoroutine(this.tweenTo(this.destination, duration, 0.9f));
    }

    public void SetParent()
    {
        _transform.parent = this.kitList.transform;
    }

    public IEnumerator tweenTo(Vector3 destination, float duration, float delayTime = 0, Vector3 manipulate = new Vector3())
    {
        yield return new WaitForSeconds(delayTime);
        Vector3 leftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.5f, 1f));
        Vector3 rightPoint = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0.5f, 1f));
        distance1 = Vector3.Distance(this.transform.position, leftPoint);
        distance2 = Vector3.Distance(this.transform.position, rightPoint);

        if (this.distance1 > this.distance2)
        {
            if (this.transform.localScale.x < 0)
            {
                this.transform.localScale = new Vector3(-this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
            }
        }
        else
        {
            if (this.transform.localScale.x > 0)
            {
                this.transform.localScale = new Vector3(-this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
            }
        }

        // Integer Random.Range excludes the upper bound, so ran is 0 to 4 and each case picks one
        // of fly_01 to fly_05 as a looping animation.
        int ran = UnityEngine.Random.Range(0, 5);
        switch (ran)
        {
            case 0:
                Children[1].AnimationName = "fly_01";
                Children[1].loop = true;
                Children[1].Reset();
                break;
            case 1:
                Children[1].AnimationName = "fly_02";
                Children[1].loop = true;
                Children[1].Reset();
                break;
            case 2:
                Children[1].AnimationName = "fly_03";
                Children[1].loop = true;
                Children[1].Reset();
                break;
            case 3:
                Children[1].AnimationName = "fly_04";
                Children[1].loop = true;
                Children[1].Reset();
                break;
            case 4:
                Children[1].AnimationName = "fly_05";
                Children[1].loop = true;
                Children[1].Reset();
                break;
        }
        // Runs alongside the tween: 2.8 s from here it snaps to the destination field and switches
        // to idle whether or not the movement has finished.
        StartCoroutine(NonActiveObj(2.8f));

        float timeThrough = 0.0f;
        Vector3 initialPosition = this.transform.position;

        // Stops within 0.05 of the target or once elapsed time reaches duration, where the lerp
        // fraction reaches 1; a zero duration skips the loop entirely, leaving the snap to
        // NonActiveObj.
        while (Vector3.Distance(this.transform.position, destination) >= 0.05f && timeThrough < duration)
        {
            timeThrough += Time.deltaTime;
            Vector3 target = Vector3.Lerp(initialPosition, destination, timeThrough / duration);
            // PingPong of elapsed time over duration / 2 is used as the Lerp fraction, which
            // Vector3.Lerp clamps to 0..1; with the default zero manipulate, as Move passes, the
            // offset is always zero.
            Vector3 manip = Vector3.Lerp(Vector3.zero, manipulate, Mathf.PingPong(timeThrough, duration / 2));
            this.transform.position = target + manip;
            yield return null;
        }

        StartCoroutine(ShowBabySave());

        // Checked only after the movement loop ends.
        if (GameManager.currentInstance.result == GameManager.currentInstance.targetPanda)
        {
            GameManager.currentInstance.isCompleted = true;
        }
    }

    public IEnumerator ShowBabySave()
    {
        babysaved.GetComponent<Animation>().Play("BabysaveAppear");
        yield return new WaitForSeconds(1.1f);
    }

    public IEnumerator NonActiveObj(float t)
    {
        yield return new WaitForSeconds(t);
        // Uses the destination field set by Move, not tweenTo's parameter.
        this.transform.position = this.destination;
        Children[1].AnimationName = "idle";
        Children[1].Reset();
    }
}
