using UnityEngine;

namespace UI.World
{
    /// <summary>
    /// Maps screen points to the UI's world space. The screen canvas is an overlay, so a screen
    /// point is already its world position; the offset is added.
    /// </summary>
    public class ScreenManager
    {
        public static ScreenManager Instance { get; } = new ScreenManager();

        public Vector3 ScreenToWorldPosition(Vector3 screenPosition, Vector3 offset)
        {
            return screenPosition + offset;
        }
    }
}
