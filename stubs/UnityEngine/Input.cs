// Stand-in for the Unity engine (UnityEngine): Input (keys held, keys gone down this frame and the
// accelerometer, set by the host) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319, Mouse0 = 323,
    }

    /// <summary>
    /// This stub has no GetKey for held keys, unlike Unity; s_Held only keeps a key that stays held
    /// from counting as down again.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static Vector3 s_Acceleration;

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static Vector3 acceleration { get { return s_Acceleration; } }

        public static void SetKey(KeyCode key, bool held) { if (!held) s_Held.Remove(key); else if (s_Held.Add(key)) s_Down.Add(key); }
        public static void SetAcceleration(Vector3 value) { s_Acceleration = value; }

        internal static void EndFrame() { s_Down.Clear(); }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Acceleration = Vector3.zero;
        }
    }
}
