// Stand-in for the Unity engine's built-in components and assets (Camera, RectTransform,
// SpriteRenderer, MeshRenderer, Sprite, Texture2D, Animator, Animation, Rigidbody2D, Collider2D,
// AudioSource, AudioClip). Nothing is drawn and there is no physics: they keep their values, Play
// records what was played, a played clip is printed and OverlapPoint is plain geometry.
using System;

namespace UnityEngine
{
    /// <summary>Orthographic: orthographicSize is half the height of the view in world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Unity gives the first enabled camera tagged MainCamera; this stub takes the first active
        /// and enabled camera, whatever its tag.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.All<Camera>())
                    if (camera.isActiveAndEnabled) return camera;
                return null;
            }
        }

        public float aspect => Screen.width / (float)Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
    }

    /// <summary>A UI rectangle; its position is in screen pixels, as on an overlay canvas.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta / 2;
            set => SetEdges(value, offsetMax);
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta / 2;
            set => SetEdges(offsetMin, value);
        }

        void SetEdges(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            anchoredPosition = (min + max) / 2;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// This stub ignores cam and the rectangle's rotation and compares the pixel with the world
        /// position directly, whereas Unity maps the point through the camera when one is given.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 centre = rect.position, scale = rect.lossyScale;
            Vector2 half = new Vector2(rect.sizeDelta.x * scale.x / 2, rect.sizeDelta.y * scale.y / 2);
            return Math.Abs(screenPoint.x - centre.x) <= half.x && Math.Abs(screenPoint.y - centre.y) <= half.y;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public enum TextureFormat { RGB24 }
    public enum FilterMode { Bilinear }
    public enum TextureWrapMode { Repeat }

    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public float mipMapBias;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Takes the width and height of a PNG or JPEG; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only the size is read and no pixels are decoded, whereas Unity fills the texture
            // with the image.
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) { i++; continue; }
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(data, i + 5, 2);
                    width = BigEndian(data, i + 7, 2);
                    return true;
                }
                i += 2 + BigEndian(data, i + 2, 2);
            }
            return false;
        }

        static int BigEndian(byte[] data, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++) value = value << 8 | data[at + i];
            return value;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// This stub ignores rect and pivot, while Unity cuts the sprite from rect and places it
        /// around pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name ?? string.Empty };
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void Rebind() { }
    }

    public class Animation : Behaviour
    {
        /// <summary>The clip last played.</summary>
        public string lastPlayed;

        /// <summary>
        /// This stub returns true in every case; Unity returns false when the clip can't be played.
        /// </summary>
        public bool Play(string animation)
        {
            lastPlayed = animation;
            return true;
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float angularDrag;

        /// <summary>Nothing moves.</summary>
        public void AddForce(Vector2 f) { }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// Unlike Unity's colliders, this one has no offset and ignores rotation, and only the x
        /// scale sizes the circle.
        /// </summary>
        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 centre = (Vector2)transform.position;
            return Vector2.Distance(centre, point) <= radius * Math.Abs(transform.lossyScale.x);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 centre = (Vector2)transform.position;
            Vector3 scale = transform.lossyScale;
            return Math.Abs(point.x - centre.x) <= size.x * Math.Abs(scale.x) / 2 && Math.Abs(point.y - centre.y) <= size.y * Math.Abs(scale.y) / 2;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Pause is called, whereas in Unity it turns false when the
        /// clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("Audio: play " + clip?.name);
        }

        public void Pause()
        {
            isPlaying = false;
            Console.WriteLine("Audio: pause " + clip?.name);
        }

        public void PlayOneShot(AudioClip shot) => Console.WriteLine("Audio: " + shot?.name);
    }
}
