// Stand-in for the Unity engine: Input state a driving program sets (PressKey/PressMouse/AddTouch act in the next frame only), Screen, and device helpers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, (int From, int To)> pressed = new Dictionary<KeyCode, (int, int)>();
        static readonly List<KeyValuePair<int, Touch>> touches = new List<KeyValuePair<int, Touch>>();
        public static bool multiTouchEnabled { get; set; } = true;
        // On a touch screen the mouse is where the last touch was (Unity's mouse simulation), unless set since.
        static Vector3 mouse;
        static int mouseFrame;
        public static Vector3 mousePosition
        {
            get { var t = touches.LastOrDefault(k => k.Key <= Time.frameCount && k.Key > mouseFrame); return t.Key > 0 ? (Vector3)t.Value.position : mouse; }
            set { mouse = value; mouseFrame = Time.frameCount; }
        }
        public static bool anyKey => pressed.Keys.Any(GetKey);
        public static bool anyKeyDown => anyKey;
        public static int touchCount => touches.FindAll(t => t.Key == Time.frameCount).Count;
        public static Touch GetTouch(int index) => touches.FindAll(t => t.Key == Time.frameCount)[index].Value;

        // The key (mouse button, touch) is down, held and released during the next frame only (the next Time.frameCount);
        // held for more frames, it is down in the first of them and up in the last.
        public static void PressKey(KeyCode key, int frames = 1) { pressed[key] = (Time.frameCount + 1, Time.frameCount + frames); }
        public static void PressMouse(int button, Vector3 position, int frames = 1) { mousePosition = position; PressKey(KeyCode.Mouse0 + button, frames); }
        public static void AddTouch(Touch touch) { touches.Add(new KeyValuePair<int, Touch>(Time.frameCount + 1, touch)); }
        // Forgets presses whose frame has passed; presses still waiting for their frame stay.
        public static void EndFrame()
        {
            foreach (var k in new List<KeyCode>(pressed.Keys)) if (pressed[k].To <= Time.frameCount) pressed.Remove(k);
            touches.RemoveAll(t => t.Key <= Time.frameCount);
        }

        public static bool GetKey(KeyCode key) => pressed.TryGetValue(key, out var f) && f.From <= Time.frameCount && Time.frameCount <= f.To;
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && pressed[key].From == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => GetKey(key) && pressed[key].To == Time.frameCount;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => 0;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static float dpi => 440;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public class TouchScreenKeyboard
    {
        public static bool visible => false;
        public static Rect area => new Rect(0, 0, 0, 0);
    }
}
