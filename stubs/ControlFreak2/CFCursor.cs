// Stand-in for the ControlFreak2 touch-input library, reading the engine stand-in's keyboard and axes. This file: CFCursor.
using UnityEngine;

namespace ControlFreak2
{
    /// <summary>The library's cursor: the engine's Cursor.</summary>
    public static class CFCursor
    {
        public static CursorLockMode lockState { get { return Cursor.lockState; } set { Cursor.lockState = value; } }
        public static bool visible { get { return Cursor.visible; } set { Cursor.visible = value; } }
    }
}
