// Stand-in for Unity's camera and screen (UnityEngine.Camera, Screen, Ray): screen/viewport/world conversions from the camera's transform, size and the screen's pixels.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5,
        [Obsolete("Use LandscapeLeft")] Landscape = 3,
    }

    /// <summary>
    /// The phone's screen: 720x1280 portrait until the start says otherwise (SetResolution). Turning to a
    /// landscape orientation swaps width and height, as the device does.
    /// </summary>
    public static partial class Screen
    {
        static int w = 720, h = 1280;
        static ScreenOrientation requested = ScreenOrientation.Portrait, shown = ScreenOrientation.Portrait;
        static ScreenOrientation device = ScreenOrientation.Portrait;

        static Screen() { Engine.OnReset += () => { w = 720; h = 1280; requested = shown = device = ScreenOrientation.Portrait; }; }

        public static int width => w;
        public static int height => h;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        /// <summary>The orientation shown; with AutoRotation requested it follows the device within the allowed ones.</summary>
        public static ScreenOrientation orientation
        {
            get => shown;
            set
            {
                requested = value;
                if (value == ScreenOrientation.AutoRotation) { if (Allowed(device)) Show(device); }
                else if (value != ScreenOrientation.Unknown) Show(value);
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width; h = height; fullScreen = fullscreen;
            shown = w > h ? (IsLandscape(shown) ? shown : ScreenOrientation.LandscapeLeft) : (IsLandscape(shown) ? ScreenOrientation.Portrait : shown);
        }

        /// <summary>The start turns the phone: the screen follows when auto-rotation is on and allows it.</summary>
        public static void RotateDevice(ScreenOrientation to)
        {
            device = to;
            if (requested == ScreenOrientation.AutoRotation && Allowed(to)) Show(to);
        }
        public static ScreenOrientation DeviceOrientation => device;

        static bool IsLandscape(ScreenOrientation o) => o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight;
        static bool Allowed(ScreenOrientation o) => o switch
        {
            ScreenOrientation.Portrait => autorotateToPortrait,
            ScreenOrientation.PortraitUpsideDown => autorotateToPortraitUpsideDown,
            ScreenOrientation.LandscapeLeft => autorotateToLandscapeLeft,
            ScreenOrientation.LandscapeRight => autorotateToLandscapeRight,
            _ => false,
        };
        static void Show(ScreenOrientation o)
        {
            if (IsLandscape(o) != (w > h)) (w, h) = (h, w);
            shown = o;
        }
    }

    public static partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public partial struct Ray
    {
        Vector3 dir;
        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
        public override string ToString() => "Origin: " + origin + ", Dir: " + dir;
    }

    /// <summary>A camera: nothing is drawn; it converts between screen pixels, viewport and world space.</summary>
    public partial class Camera : Behaviour
    {
        float? aspectSet;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect { get => aspectSet ?? (pixelHeight == 0 ? 1f : pixelRect.width / pixelRect.height); set => aspectSet = value; }
        public void ResetAspect() => aspectSet = null;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().ToArray();
        public static int allCamerasCount => allCameras.Length;

        // half sizes of the view at a distance along the camera's forward axis
        float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(v.z), hw = hh * aspect;
            var local = new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            var local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float hh = HalfHeight(local.z), hw = hh * aspect;
            if (hh == 0 || hw == 0) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * hw) + 0.5f, local.y / (2f * hh) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            var r = pixelRect;
            return new Vector3(r.width == 0 ? 0 : (p.x - r.x) / r.width, r.height == 0 ? 0 : (p.y - r.y) / r.height, p.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));

        /// <summary>A ray from the near plane through the screen point (straight ahead for an orthographic camera).</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            var v = ScreenToViewportPoint(p);
            v.z = nearClipPlane;
            var origin = ViewportToWorldPoint(v);
            var dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, dir);
        }
        public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(ViewportToScreenPoint(v));
    }
}
