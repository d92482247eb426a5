// Stand-in for Unity Standard Assets' CrossPlatformInputManager (not available here): named virtual axes and buttons kept in memory.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> s_Axes = new Dictionary<string, VirtualAxis>();
        private static readonly Dictionary<string, VirtualButton> s_Buttons = new Dictionary<string, VirtualButton>();

        // Host side (Stubs.Engine.Reset): a new world starts with no axes or buttons.
        internal static void ResetState() { s_Axes.Clear(); s_Buttons.Clear(); }

        public static bool AxisExists(string name) => s_Axes.ContainsKey(name);

        public static void RegisterVirtualAxis(VirtualAxis axis) { s_Axes[axis.name] = axis; }

        public static VirtualAxis VirtualAxisReference(string name) => s_Axes.TryGetValue(name, out var axis) ? axis : null;

        public static float GetAxis(string name) => s_Axes.TryGetValue(name, out var axis) ? axis.GetValue : 0f;

        public static void SetButtonDown(string name) { Button(name).Pressed(); }

        public static void SetButtonUp(string name) { Button(name).Released(); }

        // As in Standard Assets, a press shows for exactly one frame: the one after it was set.
        // The press can thus come from any point of a frame (a coroutine runs after Update) and every
        // reader's Update sees it once.
        public static bool GetButtonDown(string name) => s_Buttons.TryGetValue(name, out var b) && b.pressedFrame + 1 == Time.frameCount;

        private static VirtualButton Button(string name)
        {
            if (!s_Buttons.TryGetValue(name, out var b))
                s_Buttons[name] = b = new VirtualButton();
            return b;
        }

        public class VirtualAxis
        {
            private float m_Value;

            public string name { get; private set; }

            public VirtualAxis(string name) { this.name = name; }

            public void Update(float value) { m_Value = value; }

            public float GetValue => m_Value;
        }

        private class VirtualButton
        {
            public bool pressed;
            public int pressedFrame = int.MinValue;

            public void Pressed()
            {
                if (pressed)
                    return;
                pressed = true;
                pressedFrame = Time.frameCount;
            }

            public void Released()
            {
                pressed = false;
            }
        }
    }
}
