// Stand-in for the effects package's EffectSettings: the object a particle effect flies to.
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
    public GameObject Target;
}
