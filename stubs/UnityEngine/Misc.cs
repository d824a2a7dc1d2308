// Stand-in for UnityEngine (Unity 3.5 engine API): Debug, Input, Screen, Camera, Renderer, Collider, Physics, audio,
// Animation, GUI, WWW, TouchScreenKeyboard, attributes and enums.
//
// Settings: Screen.width / Screen.height (default 960 x 640); Input.mousePosition (settable) and
// Input.SetMouseButton(button, pressed) (a press or release counts for GetMouseButtonDown/Up in the next frame run,
// or in the current one when set inside a frame); TouchScreenKeyboard.Last with settable text and done.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Debug
    {
        public static bool isDebugBuild { get; set; }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public sealed class Input
    {
        private static readonly bool[] held = new bool[3];
        private static readonly int[] downFrame = { -1, -1, -1 };
        private static readonly int[] upFrame = { -1, -1, -1 };

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] == pressed)
            {
                return;
            }
            held[button] = pressed;
            int frame = Time.frameCount + (Engine.InFrame ? 0 : 1);
            if (pressed)
            {
                downFrame[button] = frame;
            }
            else
            {
                upFrame[button] = frame;
            }
        }

        public static bool GetMouseButton(int button)
        {
            return held[button] || downFrame[button] == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return downFrame[button] == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return upFrame[button] == Time.frameCount;
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Screen.width and Screen.height can be set here, unlike Unity, where they are read-only
        /// and come from the display or window.
        /// </summary>
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Half the view height at depth z (camera space: x right, y up, z forward), over the whole screen.
        private float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z;
        }

        private static float Aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * half * Aspect, (position.y / Screen.height * 2f - 1f) * half, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeight(local.z);
            float nx = half != 0f ? local.x / (half * Aspect) : 0f;
            float ny = half != 0f ? local.y / half : 0f;
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            }
            Vector3 point = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, point - transform.position);
        }
    }

    public class Renderer : Component
    {
        private Material sharedMat;
        private bool instanced;

        public bool enabled { get; set; } = true;

        // As in Unity, reading material gives this renderer its own copy of the material it shares.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMat = sharedMat == null ? new Material() : new Material(sharedMat);
                    instanced = true;
                }
                return sharedMat;
            }
            set
            {
                sharedMat = value;
                instanced = true;
            }
        }

        // No meshes here: a renderer covers a unit cube at its transform, scaled.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override void CopyTo(Component clone)
        {
            ((Renderer)clone).instanced = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal virtual Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }

        /// <summary>
        /// The ray is tested against the axis-aligned box from WorldBounds, not against the
        /// collider's own shape and rotation as in Unity.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float d;
            if (!enabled || !gameObject.activeFlag || !WorldBounds().IntersectRay(ray, out d) || d > distance)
            {
                return false;
            }
            hitInfo.collider = this;
            hitInfo.distance = d;
            hitInfo.point = ray.GetPoint(d);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// The box ignores the transform's rotation and stays axis-aligned, whereas a Unity
        /// BoxCollider turns with its object.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public sealed class Physics
    {
        // Nearest hit among the enabled colliders of active objects (boxes, axis-aligned).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Object o in Engine.FindObjects(typeof(Collider), false))
            {
                RaycastHit hit;
                if (((Collider)o).Raycast(ray, out hit, float.PositiveInfinity) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float time { get; set; }

        /// <summary>
        /// Empty: no sound plays and time never advances, unlike Unity.
        /// </summary>
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public void AddClip(AnimationClip clip, string newName)
        {
            clips[newName] = clip;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationClip found;
            return clips.TryGetValue(name, out found) ? found : null;
        }

        // Nothing is animated here; Play only tells whether the clip is known.
        public bool Play(string animation, AnimationPlayMode mode)
        {
            return clips.ContainsKey(animation);
        }

        /// <summary>
        /// Empty, since nothing plays here to be stopped.
        /// </summary>
        public void Stop()
        {
        }
    }

    public class GUI
    {
        public static GUISkin skin { get; set; }

        /// <summary>
        /// Draws nothing, unlike Unity, and style is ignored.
        /// </summary>
        public static void Label(Rect position, string text, string style)
        {
        }

        /// <summary>
        /// Always false, so a button never reports a click, while Unity returns true on the frame
        /// it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return false;
        }
    }

    // No network: a file:// URL is read from disk; any other URL completes at once with an error. The texture is blank.
    public sealed class WWW
    {
        public WWW(string url)
        {
            try
            {
                if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    error = "Couldn't resolve host: no network in this stand-in (" + url + ")";
                }
                else if (!File.Exists(new Uri(url).LocalPath))
                {
                    error = "Couldn't open file " + url;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            texture = new Texture2D();
            texture.name = url;
        }

        public string error { get; private set; }
        public Texture2D texture { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        // Puts the downloaded image (here its name and size) into the given texture.
        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.name = texture.name;
            tex.width = texture.width;
            tex.height = texture.height;
        }
    }

    public sealed class TouchScreenKeyboard
    {
        // The keyboard opened last, for the host to type into (set text, then done).
        public static TouchScreenKeyboard Last { get; private set; }

        public string text { get; set; }
        public bool done { get; set; }

        /// <summary>
        /// keyboardType, autocorrection, multiline, secure and alert are ignored and nothing is
        /// shown; text stays as given until the host sets it.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
        {
            Last = new TouchScreenKeyboard();
            Last.text = text;
            return Last;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredType;

        public RequireComponent(Type requiredComponent)
        {
            requiredType = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum AnimationPlayMode
    {
        Stop = 0,
        Queue = 1,
        Mix = 2
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        Unknown = 40
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0
    }
}
