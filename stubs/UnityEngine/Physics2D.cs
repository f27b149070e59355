// Stand-in of the Unity engine, not the engine: plain 2D physics (circles, axis-aligned boxes, no gravity).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class LayerMask
    {
        static Dictionary<string, int> s_Layers = new Dictionary<string, int>();

        // Each new name takes the next free layer, from 8 as in Unity's user layers.
        public static int NameToLayer(string _Name)
        {
            if (!s_Layers.TryGetValue(_Name, out int layer))
            {
                // An unknown name gets a new layer here, whereas Unity returns -1 for a name not
                // defined in the project's layers.
                layer = 8 + s_Layers.Count;
                s_Layers[_Name] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] _Names)
        {
            int mask = 0;
            foreach (string name in _Names)
                mask |= 1 << NameToLayer(name);
            return mask;
        }
    }

    public static class Physics2D
    {
        const float c_ContactSkin = 0.01f;

        static HashSet<int> s_IgnoredLayers = new HashSet<int>();
        static HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        struct Shape
        {
            public Vector2 m_Center, m_Half;
            public float m_Radius;
        }

        public static void IgnoreLayerCollision(int _Layer1, int _Layer2, bool _Ignore = true)
        {
            int key = LayerPair(_Layer1, _Layer2);
            if (_Ignore)
                s_IgnoredLayers.Add(key);
            else
                s_IgnoredLayers.Remove(key);
        }

        static int LayerPair(int _A, int _B) { return _A < _B ? _A * 32 + _B : _B * 32 + _A; }

        static Shape ShapeOf(Collider2D _Collider)
        {
            Vector3 scale = _Collider.transform.lossyScale;
            Shape shape = new Shape { m_Center = _Collider.transform.TransformPoint(_Collider.offset) };
            if (_Collider is CircleCollider2D circle)
                shape.m_Radius = circle.radius * System.Math.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            else
                shape.m_Half = ((BoxCollider2D)_Collider).size * new Vector2(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) * 0.5f;
            return shape;
        }

        /// <summary>
        /// How deep _A goes into _B (negative: the gap between them), and the push that moves _A out.
        /// </summary>
        static float Depth(Shape _A, Shape _B, out Vector2 _Push)
        {
            Vector2 between = _A.m_Center - _B.m_Center;
            float depth;
            if (_A.m_Radius > 0f && _B.m_Radius > 0f)
            {
                depth = _A.m_Radius + _B.m_Radius - between.magnitude;
                _Push = (between.sqrMagnitude > 0f ? between.normalized : new Vector2(0f, 1f)) * depth;
                return depth;
            }
            if (_A.m_Radius <= 0f && _B.m_Radius > 0f)
            {
                depth = Depth(_B, _A, out _Push);
                _Push = -_Push;
                return depth;
            }
            Vector2 reach = _B.m_Half + (_A.m_Radius > 0f ? Vector2.zero : _A.m_Half);
            Vector2 closest = new Vector2(Mathf.Clamp(between.x, -reach.x, reach.x), Mathf.Clamp(between.y, -reach.y, reach.y));
            Vector2 outside = between - closest;
            if (_A.m_Radius > 0f && outside.sqrMagnitude > 0f)
            {
                depth = _A.m_Radius - outside.magnitude;
                _Push = outside.normalized * depth;
                return depth;
            }
            // Inside the box, or two boxes: out along the shallower axis.
            float depthX = reach.x + _A.m_Radius - Mathf.Abs(between.x);
            float depthY = reach.y + _A.m_Radius - Mathf.Abs(between.y);
            depth = Mathf.Min(depthX, depthY);
            _Push = depthX < depthY ? new Vector2(between.x < 0f ? -depthX : depthX, 0f)
                                    : new Vector2(0f, between.y < 0f ? -depthY : depthY);
            return depth;
        }

        /// <summary>
        /// Moves the bodies, then sends the contact messages of overlapping colliders to both sides and pushes a body
        /// out of a solid collider.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody2D body in PlayerLoop.Live<Rigidbody2D>())
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);

            List<Collider2D> colliders = PlayerLoop.Live<Collider2D>();
            Shape[] shapes = new Shape[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
                shapes[i] = ShapeOf(colliders[i]);
            HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || s_IgnoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer)))
                        continue;
                    float depth = Depth(shapes[i], shapes[j], out Vector2 push);
                    if (depth <= -c_ContactSkin)
                        continue;
                    contacts.Add((a, b));
                    string phase = s_Contacts.Contains((a, b)) ? "Stay2D" : "Enter2D";
                    // Messages go out for every overlapping pair, even when neither object has a
                    // Rigidbody2D; Unity needs a Rigidbody2D on at least one side.
                    if (a.isTrigger || b.isTrigger)
                    {
                        PlayerLoop.SendMessage(a.gameObject, "OnTrigger" + phase, b);
                        PlayerLoop.SendMessage(b.gameObject, "OnTrigger" + phase, a);
                        continue;
                    }
                    if (depth > 0f && a.GetComponent<Rigidbody2D>() != null)
                    {
                        // Only the position is pushed out here and the velocity is left unchanged,
                        // whereas Unity's solver also removes the velocity into the contact.
                        a.transform.position += (Vector3)push;
                        shapes[i] = ShapeOf(a);
                    }
                    else if (depth > 0f && b.GetComponent<Rigidbody2D>() != null)
                    {
                        b.transform.position -= (Vector3)push;
                        shapes[j] = ShapeOf(b);
                    }
                    PlayerLoop.SendMessage(a.gameObject, "OnCollision" + phase, new Collision2D { gameObject = b.gameObject });
                    PlayerLoop.SendMessage(b.gameObject, "OnCollision" + phase, new Collision2D { gameObject = a.gameObject });
                }
            }
            // Pairs that stopped touching simply drop out of the set; unlike Unity, no
            // OnTriggerExit2D or OnCollisionExit2D is sent.
            s_Contacts = contacts;
        }

        /// <summary>
        /// Colliders that a circle swept from _Origin along _Direction touches, nearest first, triggers included.
        /// </summary>
        public static int CircleCastNonAlloc(Vector2 _Origin, float _Radius, Vector2 _Direction, RaycastHit2D[] _Results,
                                             float _Distance, int _LayerMask = -1)
        {
            List<Collider2D> hits = new List<Collider2D>();
            int steps = 1 + (int)(_Distance / (_Radius * 0.5f));
            for (int step = 0; step <= steps; step++)
            {
                Vector2 center = _Origin + _Direction.normalized * (_Distance * step / steps);
                foreach (Collider2D collider in Overlap(center, _Radius, _LayerMask))
                {
                    if (!hits.Contains(collider))
                        hits.Add(collider);
                }
            }
            int count = System.Math.Min(hits.Count, _Results.Length);
            for (int i = 0; i < count; i++)
                _Results[i] = new RaycastHit2D { transform = hits[i].transform };
            return count;
        }

        public static int OverlapCircleNonAlloc(Vector2 _Point, float _Radius, Collider2D[] _Results)
        {
            List<Collider2D> hits = Overlap(_Point, _Radius, -1);
            int count = System.Math.Min(hits.Count, _Results.Length);
            hits.CopyTo(0, _Results, 0, count);
            return count;
        }

        static List<Collider2D> Overlap(Vector2 _Center, float _Radius, int _LayerMask)
        {
            Shape circle = new Shape { m_Center = _Center, m_Radius = _Radius };
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D collider in PlayerLoop.Live<Collider2D>())
            {
                if ((_LayerMask & (1 << collider.gameObject.layer)) != 0 && Depth(circle, ShapeOf(collider), out _) >= 0f)
                    hits.Add(collider);
            }
            return hits;
        }
    }
}
