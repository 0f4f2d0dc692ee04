// Stand-in for the Unity engine: audio, camera, canvas, sprites, gizmos and screen capture.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing ever ends playback here, so isPlaying stays true from now on, while in Unity it
        /// turns false once the clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        /// <summary>
        /// An empty body, so nothing plays, while Unity plays the clip once at its volume scaled by
        /// volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    // An orthographic camera over a 1920 x 1080 screen.
    public class Camera : Behaviour
    {
        internal const int Width = 1920, Height = 1080;
        public float orthographicSize = 5;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float pixels = Height / (2 * orthographicSize);
            return new Vector3(Width / 2f + (position.x - eye.x) * pixels, Height / 2f + (position.y - eye.y) * pixels, position.z - eye.z);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored here, while Unity cuts the sprite from that rectangle of the
        /// texture and places it around the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    // Draws nothing.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Camera.Width, Camera.Height);
    }

    // Empty: src/ only names it in `using static`.
    public class GraphicsBuffer { }
}

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : UnityEngine.MonoBehaviour
    {
        public LensSettings m_Lens;
    }
}

// Empty: src/ has usings of these namespaces but uses nothing from them.
namespace UnityEngine.UIElements { public class VisualElement { } }
namespace UnityEngine.UIElements.Experimental { public static class Easing { } }
namespace UnityEngine.Rendering.VirtualTexturing { public static class Streaming { } }
