// Stand-in for the Unity engine's rendering and audio components. Nothing is drawn or heard:
// each keeps the values the project sets, so the example can print them. Only what the project
// and the example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
    }

    [System.Serializable]
    public struct Vector4
    {
        public float x, y, z, w;
        public static implicit operator Vector4(Vector2 v) => new Vector4 { x = v.x, y = v.y };
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        /// <summary>
        /// Plain orthographic projection: units along the camera's right and up axes.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = position - transform.position;
            return new Vector3(Vector3.Dot(d, transform.right), Vector3.Dot(d, transform.up), Vector3.Dot(d, transform.forward));
        }
    }

    public class Renderer : Behaviour
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size = new Vector2(1, 1);
        public int sortingLayerID;
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
    }

    public static class SortingLayer
    {
        /// <summary>
        /// The project's sorting layers, as its settings name them.
        /// </summary>
        public static string[] layerNames = { "Default" };

        /// <summary>
        /// An unknown name gives 0, the default layer.
        /// </summary>
        public static int NameToID(string name) => System.Math.Max(0, System.Array.IndexOf(layerNames, name));
    }

    public class ParticleSystem : Component
    {
        public class CollisionModule
        {
            readonly Transform[] planes = new Transform[6];
            public void SetPlane(int index, Transform transform) => planes[index] = transform;
        }

        public CollisionModule collision { get; } = new CollisionModule();

        public void Play()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
