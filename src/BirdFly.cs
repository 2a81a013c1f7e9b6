using UnityEngine;
using Spine.Unity;

/// <summary>The dragon's bird that crosses the board when a dragon bubble bursts.</summary>
public class BirdFly : MonoBehaviour
{
    public static BirdFly instance;
    public GameObject bird;

    void Awake()
    {
        instance = this;
    }

    public void FlyGo()
    {
        bird.SetActive(true);
        SkeletonAnimation flight = bird.GetComponent<SkeletonAnimation>();
        flight.AnimationName = "fly";
        flight.loop = true;
        flight.Reset();
    }

    public void disableGo()
    {
        bird.SetActive(false);
    }
}
