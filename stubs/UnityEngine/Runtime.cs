// Stand-in for the Unity engine's runtime services: Time, Input, Application, Debug and the
// inspector attributes. Only what the project and the example call.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        Escape,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Application
    {
        /// <summary>
        /// Only sets Engine.QuitRequested; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>
    /// The player's log goes to standard error, apart from what the screen shows.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class SpaceAttribute : PropertyAttribute
    {
    }

    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }
}
