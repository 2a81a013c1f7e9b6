using UnityEngine;

public class ArrowController : MonoBehaviour
{
    /// <summary>Where a bubble in flight is redirected once; zero means nowhere.</summary>
    public static Vector3 punchPosition;
    /// <summary>The angle, in degrees, a redirected bubble flies at.</summary>
    public static float anglee;
}
