// Stand-in for Spine's runtime for Unity (Spine.Unity.SkeletonAnimation): plays the named animation
// by recording it; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string AnimationName;
        public bool loop;
        /// <summary>The animation playing since the last Reset.</summary>
        public string playing;

        public void Reset() => playing = AnimationName;
    }
}
