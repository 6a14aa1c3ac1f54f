// Stand-in for Standard Assets' CrossPlatformInputManager: virtual axes and buttons that the
// on-screen controls (here the host) set and the game reads.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> buttonsDown = new Dictionary<string, int>();

        public static float GetAxis(string name) { return axes.TryGetValue(name, out float value) ? value : 0f; }

        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static void SetAxisZero(string name) { axes[name] = 0f; }

        /// <summary>
        /// True in the first frame after SetButtonDown.
        /// </summary>
        public static bool GetButtonDown(string name) { return buttonsDown.TryGetValue(name, out int frame) && frame == Time.frameCount; }

        public static void SetButtonDown(string name) { buttonsDown[name] = Time.frameCount + 1; }

        public static void SetButtonUp(string name) { buttonsDown.Remove(name); }

        internal static void Clear()
        {
            axes.Clear();
            buttonsDown.Clear();
        }
    }
}
