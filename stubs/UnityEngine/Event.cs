// Stand-in for Unity: the GUI Event that OnGUI reads (Event.current), made by the frame loop from this frame's key and mouse presses.
using System;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type;
        public KeyCode keyCode;
        public int button;
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp; } }

        // The first key or mouse button pressed this frame, else a repaint.
        internal static Event FromInput()
        {
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                if (key != KeyCode.None && Input.GetKeyDown(key))
                {
                    bool mouse = key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6;
                    return new Event { type = mouse ? EventType.MouseDown : EventType.KeyDown, keyCode = key, button = mouse ? key - KeyCode.Mouse0 : 0 };
                }
            return new Event { type = EventType.Repaint };
        }
    }
}
