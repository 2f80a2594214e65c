// Stand-in for Unity: 2D physics (colliders, Rigidbody2D, Physics2D queries, triggers, mouse events) and Physics.Raycast. Plain data holders and the behaviour the game's code relies on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        protected void OnEnable() { Physics2D.Register(Physics2D.colliders, this); }
        protected void OnDisable() { Physics2D.Unregister(Physics2D.colliders, this); }
        protected void OnDestroy() { Physics2D.Unregister(Physics2D.colliders, this); }

        internal abstract void GetShape(ref Physics2D.Shape s);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void GetShape(ref Physics2D.Shape s)
        {
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            Transform t = transform;
            s.circle = false;
            s.p0 = t.TransformPoint(new Vector3(offset.x - hx, offset.y - hy, 0));
            s.p1 = t.TransformPoint(new Vector3(offset.x + hx, offset.y - hy, 0));
            s.p2 = t.TransformPoint(new Vector3(offset.x + hx, offset.y + hy, 0));
            s.p3 = t.TransformPoint(new Vector3(offset.x - hx, offset.y + hy, 0));
            s.minX = Math.Min(Math.Min(s.p0.x, s.p1.x), Math.Min(s.p2.x, s.p3.x));
            s.maxX = Math.Max(Math.Max(s.p0.x, s.p1.x), Math.Max(s.p2.x, s.p3.x));
            s.minY = Math.Min(Math.Min(s.p0.y, s.p1.y), Math.Min(s.p2.y, s.p3.y));
            s.maxY = Math.Max(Math.Max(s.p0.y, s.p1.y), Math.Max(s.p2.y, s.p3.y));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void GetShape(ref Physics2D.Shape s)
        {
            Vector3 scale = transform.lossyScale;
            s.circle = true;
            s.p0 = transform.TransformPoint(new Vector3(offset.x, offset.y, 0));
            s.r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            s.minX = s.p0.x - s.r; s.maxX = s.p0.x + s.r;
            s.minY = s.p0.y - s.r; s.maxY = s.p0.y + s.r;
        }
    }

    // Moves its transform by its velocity each simulation step; forces (ForceMode2D.Force) and drag as Box2D applies them.
    // No gravity: the game is set in space.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public bool simulated = true;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        Vector2 force;

        /// <summary>
        /// Read-only here, unlike Unity, where setting Rigidbody2D.position moves the body.
        /// </summary>
        public Vector2 position => transform.position;

        public void AddForce(Vector2 force)
        {
            if (!isKinematic) this.force += force;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += force * (dt / mass);
                velocity *= 1f / (1f + dt * drag);
                angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            force = Vector2.zero;
            if (velocity.x != 0f || velocity.y != 0f) transform.position += new Vector3(velocity.x * dt, velocity.y * dt, 0);
            if (angularVelocity != 0f) transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }

        void OnEnable() { Physics2D.Register(Physics2D.bodies, this); }
        void OnDisable() { Physics2D.Unregister(Physics2D.bodies, this); }
        void OnDestroy() { Physics2D.Unregister(Physics2D.bodies, this); }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        // A collider's world shape: a box's four corners (p0..p3) or a circle (centre p0, radius r), with its bounds.
        internal struct Shape
        {
            public Collider2D c;
            public Rigidbody2D rb;
            public bool circle;
            public Vector2 p0, p1, p2, p3;
            public float r, minX, maxX, minY, maxY, z;

            public Vector2 this[int i] => i == 0 ? p0 : i == 1 ? p1 : i == 2 ? p2 : p3;
        }

        struct Pair
        {
            public Collider2D a, b;
            public Rigidbody2D ra, rb;
        }

        sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y) =>
                (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
            public int GetHashCode(Pair p) =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.b);
        }

        static Shape[] shapes = new Shape[256];
        static int[] order = new int[256];
        static List<Pair> touching = new List<Pair>(), nextTouching = new List<Pair>();
        static HashSet<Pair> touchingSet = new HashSet<Pair>(new PairComparer()), nextSet = new HashSet<Pair>(new PairComparer());
        static GameObject mouseOver, mouseDownOn;
        static readonly Comparer<int> byMinX =
            Comparer<int>.Create((x, y) => shapes[x].minX != shapes[y].minX ? shapes[x].minX.CompareTo(shapes[y].minX) : x.CompareTo(y));

        internal static void Register<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) return;
            list.Add(item);
        }

        internal static void Unregister<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) { list.RemoveAt(i); return; }
        }

        // Fills shapes[] with the live colliders on the given layers; returns how many.
        static int Gather(int layerMask)
        {
            int n = 0;
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                if (c == null || !c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Rigidbody2D rb = c.attachedRigidbody;
                if (rb != null && !rb.simulated) continue;
                if (n == shapes.Length) Array.Resize(ref shapes, n * 2);
                shapes[n].c = c;
                shapes[n].rb = rb;
                shapes[n].z = c.transform.position.z;
                c.GetShape(ref shapes[n]);
                n++;
            }
            return n;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        static bool Contains(ref Shape s, Vector2 p)
        {
            if (p.x < s.minX || p.x > s.maxX || p.y < s.minY || p.y > s.maxY) return false;
            if (s.circle) return (p - s.p0).sqrMagnitude <= s.r * s.r;
            bool pos = false, neg = false;
            for (int i = 0; i < 4; i++)
            {
                float cr = Cross(s[(i + 1) & 3] - s[i], p - s[i]);
                if (cr > 0) pos = true; else if (cr < 0) neg = true;
            }
            return !(pos && neg);
        }

        static float SegmentDistanceSq(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.sqrMagnitude;
            float t = len > 0 ? Math.Clamp(Dot(p - a, ab) / len, 0f, 1f) : 0f;
            return (p - (a + ab * t)).sqrMagnitude;
        }

        static bool TouchesCircle(ref Shape s, Vector2 centre, float radius)
        {
            if (centre.x + radius < s.minX || centre.x - radius > s.maxX || centre.y + radius < s.minY || centre.y - radius > s.maxY) return false;
            if (s.circle) return (centre - s.p0).sqrMagnitude <= (s.r + radius) * (s.r + radius);
            if (Contains(ref s, centre)) return true;
            for (int i = 0; i < 4; i++)
                if (SegmentDistanceSq(centre, s[i], s[(i + 1) & 3]) <= radius * radius) return true;
            return false;
        }

        static bool Separated(ref Shape a, ref Shape b)
        {
            for (int i = 0; i < 4; i++)
            {
                Vector2 e = a[(i + 1) & 3] - a[i];
                Vector2 n = new Vector2(-e.y, e.x);
                float aMin = float.MaxValue, aMax = float.MinValue, bMin = float.MaxValue, bMax = float.MinValue;
                for (int k = 0; k < 4; k++)
                {
                    float pa = Dot(n, a[k]), pb = Dot(n, b[k]);
                    aMin = Math.Min(aMin, pa); aMax = Math.Max(aMax, pa);
                    bMin = Math.Min(bMin, pb); bMax = Math.Max(bMax, pb);
                }
                if (aMax < bMin || bMax < aMin) return true;
            }
            return false;
        }

        static bool Overlap(ref Shape a, ref Shape b)
        {
            if (a.circle) return TouchesCircle(ref b, a.p0, a.r);
            if (b.circle) return TouchesCircle(ref a, b.p0, b.r);
            return !Separated(ref a, ref b) && !Separated(ref b, ref a);
        }

        // Distance along the unit direction d at which the ray from o first meets the shape (0 when o is inside).
        static bool RayHit(ref Shape s, Vector2 o, Vector2 d, float maxDistance, out float t)
        {
            t = 0f;
            if (Contains(ref s, o)) return true;
            if (d.x == 0f && d.y == 0f) return false;
            if (s.circle)
            {
                Vector2 m = o - s.p0;
                float b = Dot(m, d), disc = b * b - (m.sqrMagnitude - s.r * s.r);
                if (disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                return t >= 0 && t <= maxDistance;
            }
            t = float.MaxValue;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = s[i], e = s[(i + 1) & 3] - a;
                float denom = Cross(d, e);
                if (denom == 0f) continue;
                float te = Cross(a - o, e) / denom, u = Cross(a - o, d) / denom;
                if (te >= 0 && u >= 0 && u <= 1 && te < t) t = te;
            }
            return t <= maxDistance;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            int n = Gather(layerMask);
            var found = new List<Collider2D>();
            for (int i = 0; i < n; i++) if (TouchesCircle(ref shapes[i], point, radius)) found.Add(shapes[i].c);
            return found.ToArray();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            int n = Gather(layerMask);
            var found = new List<Collider2D>();
            for (int i = 0; i < n; i++) if (Contains(ref shapes[i], point)) found.Add(shapes[i].c);
            return found.ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            int n = Gather(layerMask);
            Vector2 d = direction.normalized;
            var hit = new RaycastHit2D();
            float best = float.MaxValue;
            for (int i = 0; i < n; i++)
            {
                float t;
                if (RayHit(ref shapes[i], origin, d, distance, out t) && t < best)
                {
                    best = t;
                    hit.collider = shapes[i].c;
                    hit.distance = t;
                    hit.point = origin + d * t;
                }
            }
            return hit;
        }

        // Called by the frame loop each fixed step: moves the bodies, then sends OnTriggerEnter2D/Stay2D/Exit2D between
        // overlapping colliders of which at least one has a Rigidbody2D (sort and sweep along x).
        public static void Simulate(float step)
        {
            for (int i = 0; i < bodies.Count; i++)
            {
                Rigidbody2D b = bodies[i];
                if (b != null && b.simulated && b.gameObject.activeInHierarchy) b.Step(step);
            }

            int n = Gather(-1);
            if (order.Length < n) order = new int[shapes.Length];
            for (int i = 0; i < n; i++) order[i] = i;
            Array.Sort(order, 0, n, byMinX);

            nextTouching.Clear();
            nextSet.Clear();
            for (int i = 0; i < n; i++)
            {
                ref Shape a = ref shapes[order[i]];
                for (int j = i + 1; j < n; j++)
                {
                    ref Shape b = ref shapes[order[j]];
                    if (b.minX > a.maxX) break;
                    if (b.minY > a.maxY || b.maxY < a.minY) continue;
                    if (ReferenceEquals(a.rb, b.rb)) continue;
                    if (!Overlap(ref a, ref b)) continue;
                    // Unlike Unity, isTrigger is never checked, so two solid colliders also get
                    // OnTriggerEnter2D/Stay2D/Exit2D; this stub sends no OnCollision messages and
                    // applies no contact response, so bodies pass through each other.
                    var p = new Pair { a = a.c, b = b.c, ra = a.rb, rb = b.rb };
                    nextTouching.Add(p);
                    nextSet.Add(p);
                }
            }

            foreach (Pair p in touching)
                if (!nextSet.Contains(p)) SendTrigger(p, "OnTriggerExit2D");
            foreach (Pair p in nextTouching)
                SendTrigger(p, touchingSet.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");

            var l = touching; touching = nextTouching; nextTouching = l;
            var s = touchingSet; touchingSet = nextSet; nextSet = s;
        }

        static void SendTrigger(Pair p, string message)
        {
            Send(p.a, p.ra, p.b, message);
            Send(p.b, p.rb, p.a, message);
        }

        static void Send(Collider2D self, Rigidbody2D rb, Collider2D other, string message)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        // Called by the frame loop before Update: mouse messages to the nearest collider (smallest z) under the mouse.
        internal static void SendMouseEvents()
        {
            GameObject hit = null;
            Camera cam = Camera.main;
            if (cam != null)
            {
                Vector2 p = cam.ScreenToWorldPoint(Input.mousePosition);
                int n = Gather(DefaultRaycastLayers);
                float z = float.MaxValue;
                for (int i = 0; i < n; i++)
                    if (shapes[i].z < z && Contains(ref shapes[i], p)) { z = shapes[i].z; hit = shapes[i].c.gameObject; }
            }
            if (hit != mouseOver)
            {
                if (mouseOver != null) mouseOver.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
                mouseOver = hit;
                if (hit != null) hit.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
            }
            if (mouseOver != null) mouseOver.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
            // Unity also sends OnMouseDrag each frame while the button stays down and
            // OnMouseUpAsButton on release over the collider that was pressed; this stub sends
            // neither.
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownOn = mouseOver;
                if (mouseDownOn != null) mouseDownOn.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (mouseDownOn != null) mouseDownOn.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                mouseDownOn = null;
            }
        }
    }

    // 3D physics: the game has no 3D colliders, so a ray meets nothing.
    public class Collider : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // The ray argument is ignored and the result is always false, unlike Unity, which
            // casts against the scene's 3D colliders.
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
