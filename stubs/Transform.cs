// Stand-in for the Unity engine, not Unity itself: transforms, camera projection and a plain
// physics of axis-aligned boxes (raycasts, gravity onto the ground, trigger entry).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetAsFirstSibling() { if (parent != null) { parent.children.Remove(this); parent.children.Insert(0, this); } }
        public void SetAsLastSibling() { if (parent != null) { parent.children.Remove(this); parent.children.Add(this); } }

        /// <summary>
        /// With worldPositionStays, only position and rotation are restored. Unity also adjusts
        /// localScale to keep the world scale.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parent != null) parent.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            gameObject.Sync();
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? p : parent.TransformPoint(p);
        }
        Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parent != null) point = parent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }

    /// <summary>Anchored at one point: sizeDelta is offsetMax - offsetMin, and rect is that size.</summary>
    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax;
        public Vector2 sizeDelta
        {
            get { return offsetMax - offsetMin; }
            set { Vector2 centre = (offsetMin + offsetMax) * 0.5f; offsetMin = centre - value * 0.5f; offsetMax = centre + value * 0.5f; }
        }
        public Rect rect { get { Vector2 s = sizeDelta; return new Rect(-s.x / 2, -s.y / 2, s.x, s.y); } }
    }

    /// <summary>A perspective camera over the whole screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float tanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (position.x / Screen.width * 2 - 1) * tanHalf * aspect;
            float y = (position.y / Screen.height * 2 - 1) * tanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        /// <summary>x and y in pixels, z the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * tanHalf * aspect) + 1) / 2 * Screen.width, (p.y / (p.z * tanHalf) + 1) / 2 * Screen.height, p.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields fixed at 1280 by 720 that the host may set. In Unity, width and
        /// height are read-only and come from the display.
        /// </summary>
        public static int width = 1280, height = 720;
        /// <summary>0 when the device reports none.</summary>
        public static float dpi;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>Axis-aligned: the object's rotation and scale are not applied.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal Vector3 Min(Vector3 at) { return at + center - size * 0.5f; }
        internal Vector3 Max(Vector3 at) { return at + center + size * 0.5f; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        [NonSerialized] internal List<Collider> triggers = new List<Collider>();
    }

    public static class Physics
    {
        const float Gravity = 9.81f;

        /// <summary>The nearest non-trigger box of the mask's layers that the ray enters, not one it starts inside.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default(RaycastHit);
            foreach (BoxCollider box in EngineHost.Live<BoxCollider>())
            {
                // Triggers are always skipped here. In Unity a raycast hits triggers unless
                // queriesHitTriggers is off or the query asks otherwise.
                if (box.isTrigger || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float enter = 0, exit = float.MaxValue;
                Vector3 min = box.Min(box.transform.position), max = box.Max(box.transform.position);
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Get(ray.origin, axis), d = Get(ray.direction, axis), lo = Get(min, axis), hi = Get(max, axis);
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) exit = -1; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                bool inside = Inside(ray.origin, min, max);
                if (inside || enter > exit || enter > maxDistance || (hit.collider != null && enter >= hit.distance)) continue;
                hit = new RaycastHit { point = ray.origin + ray.direction * enter, distance = enter, collider = box };
            }
            return hit.collider != null;
        }

        static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
        static bool Inside(Vector3 p, Vector3 min, Vector3 max) { return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z; }
        static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB, bool withY)
        {
            return minA.x < maxB.x && maxA.x > minB.x && minA.z < maxB.z && maxA.z > minB.z && (!withY || (minA.y < maxB.y && maxA.y > minB.y));
        }

        /// <summary>Moves each body by its velocity under gravity, lands it on a box beneath, and sends OnTriggerEnter on entering a trigger.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in EngineHost.Live<Rigidbody>())
            {
                BoxCollider box = body.GetComponent<BoxCollider>();
                Vector3 from = body.transform.position, v = body.velocity;
                // Gravity is always applied here, at a fixed 9.81. Unity's Rigidbody skips it when
                // useGravity is off or the body is kinematic, and takes its value from
                // Physics.gravity.
                v.y -= Gravity * dt;
                Vector3 to = from + v * dt;
                List<BoxCollider> others = EngineHost.Live<BoxCollider>();
                foreach (BoxCollider other in others)
                {
                    if (box == null || other.gameObject == body.gameObject || other.isTrigger) continue;
                    float top = other.Max(other.transform.position).y;
                    if (Overlap(box.Min(to), box.Max(to), other.Min(other.transform.position), other.Max(other.transform.position), false)
                        && box.Min(from).y >= top - 0.001f && box.Min(to).y < top)
                    {
                        // Landing only lifts the body onto the top of the box and stops its fall.
                        // No OnCollisionEnter is sent, and sideways or upward contact is not
                        // resolved, unlike in Unity.
                        to.y += top - box.Min(to).y;
                        v.y = 0;
                    }
                }
                body.transform.position = to;
                body.velocity = v;
                foreach (BoxCollider other in others)
                {
                    if (box == null || !other.isTrigger) continue;
                    bool overlap = Overlap(box.Min(to), box.Max(to), other.Min(other.transform.position), other.Max(other.transform.position), true);
                    // Leaving a trigger only forgets it. OnTriggerExit, which Unity sends, is
                    // never sent here.
                    if (!overlap) body.triggers.Remove(other);
                    else if (!body.triggers.Contains(other))
                    {
                        body.triggers.Add(other);
                        body.gameObject.SendMessage("OnTriggerEnter", other);
                        other.gameObject.SendMessage("OnTriggerEnter", box);
                    }
                }
            }
        }
    }
}
