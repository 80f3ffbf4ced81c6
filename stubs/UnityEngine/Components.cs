// Stand-in for Unity's built-in components (UnityEngine): colliders, Rigidbody, Physics.Raycast, renderers, audio; nothing is simulated, drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public float drag;
        public float mass = 1;
    }

    public class Collision
    {
        public Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider of an active object whose axis-aligned box the ray meets; a box that holds the origin is passed over.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            foreach (GameObject go in Engine.objects)
            {
                foreach (Component c in go.components)
                {
                    if (!(c is BoxCollider box) || !box.enabled || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    Vector3 p = go.transform.position + box.center;
                    // Only the object's own localScale sizes the box and its rotation is ignored,
                    // whereas Unity's box follows the full world transform, including parent scale
                    // and rotation; MeshColliders are never hit here, unlike in Unity.
                    Vector3 s = go.transform.localScale;
                    float[] center = { p.x, p.y, p.z };
                    float[] half = { box.size.x * s.x / 2, box.size.y * s.y / 2, box.size.z * s.z / 2 };
                    float near = 0, far = best;
                    for (int i = 0; i < 3 && near <= far; i++)
                    {
                        float t1 = (center[i] - half[i] - o[i]) / d[i];
                        float t2 = (center[i] + half[i] - o[i]) / d[i];
                        if (d[i] == 0)
                        {
                            t1 = Math.Abs(o[i] - center[i]) <= half[i] ? float.NegativeInfinity : float.PositiveInfinity;
                            t2 = float.PositiveInfinity;
                        }
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    if (near <= far && near > 0)
                    {
                        best = near;
                        hitInfo.transform = go.transform;
                    }
                }
            }
            return hitInfo.transform != null;
        }
    }

    public class Renderer : Component
    {
        private Material own;

        public Material material
        {
            get { return own ?? (own = new Material()); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            offsets.TryGetValue(name, out Vector2 value);
            return value;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public float maxDistance = 500;
        public float spatialBlend;

        /// <summary>There is no sound device: the clip's name is logged.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("PlayOneShot: " + clip?.name);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
