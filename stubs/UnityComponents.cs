// Stand-in for the Unity engine's built-in components, physics as boxes, and immediate-mode GUI.
// Not the engine: nothing is rendered or sounded, and only the members the scripts use exist.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An axis-aligned box of the given size around the object's position.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 Min => transform.position - size / 2;
        internal Vector3 Max => transform.position + size / 2;
    }

    public class BoxCollider : Collider
    {
    }

    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        /// <summary>
        /// Moves by motion and stops on the ground plane y = 0; nothing else blocks it.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            float bottom = Min.y;
            isGrounded = bottom <= 0;
            if (isGrounded)
                transform.position -= new Vector3(0, bottom, 0);
        }
    }

    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int m) => new LayerMask { mask = m };

        public static int NameToLayer(string layerName) => Engine.Layers.IndexOf(layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int layerMask) => Engine.objects
            .Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
            .SelectMany(go => go.components.OfType<Collider>())
            .Where(c => c.enabled);

        /// <summary>
        /// The orientation argument is ignored and the box stays axis-aligned here, unlike Unity,
        /// which turns the box by it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Vector3 min = center - halfExtents, max = center + halfExtents;
            return Colliders(layerMask).Where(c => c.Min.x <= max.x && c.Max.x >= min.x && c.Min.y <= max.y
                && c.Max.y >= min.y && c.Min.z <= max.z && c.Max.z >= min.z).ToArray();
        }

        /// <summary>
        /// The nearest box that the ray enters within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (Collider c in Colliders(layerMask))
            {
                // With near starting at 0, a box around the origin is hit at distance 0, unlike
                // Unity, whose raycasts do not detect a collider the ray starts inside.
                float near = 0, far = maxDistance;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Axis(origin, axis), d = Axis(direction, axis);
                    float t1 = (Axis(c.Min, axis) - o) / d, t2 = (Axis(c.Max, axis) - o) / d;
                    if (d == 0)
                    {
                        t1 = o < Axis(c.Min, axis) || o > Axis(c.Max, axis) ? float.PositiveInfinity : float.NegativeInfinity;
                        t2 = float.PositiveInfinity;
                    }
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = near };
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => Engine.objects
            .Where(go => go.activeInHierarchy && go.tag == "MainCamera")
            .Select(go => go.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled);
    }

    public class Canvas : Behaviour
    {
    }

    public class LineRenderer : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) => Engine.Played.Add($"{clip.name} at {volumeScale}");
    }

    public class ParticleSystem : Component
    {
        public void Play() => Engine.Played.Add($"{gameObject.name} at {transform.position}");
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        MiddleCenter
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Position and style are ignored and the text is only recorded, where Unity draws it on
        /// screen.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Engine.Labels.Add(text);
    }

    /// <summary>
    /// Draws nothing: gizmos are for the editor.
    /// </summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
