// Stand-in of the Unity engine, not the engine: the object model (objects, components, transforms), plain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_Name;
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object _A, Object _B)
        {
            bool aNull = (object)_A == null || _A.m_Destroyed;
            bool bNull = (object)_B == null || _B.m_Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(_A, _B);
        }

        public static bool operator !=(Object _A, Object _B) { return !(_A == _B); }

        public static void Destroy(Object _Object, float _Delay = 0f) { PlayerLoop.Destroy(_Object, _Delay); }

        public static GameObject Instantiate(GameObject _Original, Transform _Parent = null) { return PlayerLoop.Clone(_Original, _Parent); }

        public static T FindObjectOfType<T>() where T : Object
        {
            List<T> found = PlayerLoop.Live<T>();
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return PlayerLoop.Live<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsPrefab;
        public int layer;

        public Transform transform { get; private set; }

        public GameObject(string _Name = "New Game Object")
        {
            name = _Name;
            transform = new Transform { m_GameObject = this };
            m_Components.Add(transform);
            PlayerLoop.Register(this);
        }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool _Active)
        {
            m_Active = _Active;
            // Activation only sends Awake to behaviours that have not yet awoken; unlike Unity, no
            // OnEnable or OnDisable is sent, either here or from AddComponent.
            PlayerLoop.AwakeTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T found)
                    return found;
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in m_Components)
            {
                if (component is T item)
                    found.Add(item);
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { m_GameObject = this };
            m_Components.Add(component);
            PlayerLoop.Awake(component);
            return component;
        }

        /// <summary>
        /// Each name is compared whole here, so a path with '/' matches only an object literally
        /// named that way; Unity instead searches by hierarchy path.
        /// </summary>
        public static GameObject Find(string _Name)
        {
            foreach (Transform transform in PlayerLoop.Live<Transform>())
            {
                if (transform.name == _Name)
                    return transform.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf)
                    continue;
                found = child.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                T found = current.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator _Routine) { return PlayerLoop.StartCoroutine(this, _Routine); }

        public void StopCoroutine(Coroutine _Routine) { _Routine.m_Done = true; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal double m_WaitUntil;
        internal int m_Frame;
        internal bool m_Done;
    }

    public class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float _Seconds) { m_Seconds = _Seconds; }
    }

    /// <summary>
    /// Position, z rotation and scale, local to the parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        float m_LocalAngle;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }

        public Quaternion localRotation
        {
            get { return new Quaternion(m_LocalAngle); }
            // Only the z angle is kept, so rotations about x and y are lost, unlike Unity's full
            // 3D rotation.
            set { m_LocalAngle = value.eulerAngles.z; }
        }

        public Quaternion rotation
        {
            get { return new Quaternion(WorldAngle()); }
            set { m_LocalAngle = value.eulerAngles.z - (m_Parent == null ? 0f : m_Parent.WorldAngle()); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = new Quaternion(value.z); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 scale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        float WorldAngle() { return m_LocalAngle + (m_Parent == null ? 0f : m_Parent.WorldAngle()); }

        internal Vector3 TransformPoint(Vector3 _Local)
        {
            Vector3 scale = lossyScale;
            return position + Rotate(new Vector3(_Local.x * scale.x, _Local.y * scale.y, _Local.z * scale.z), WorldAngle());
        }

        Vector3 InverseTransformPoint(Vector3 _World)
        {
            Vector3 scale = lossyScale;
            Vector3 local = Rotate(_World - position, -WorldAngle());
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        static Vector3 Rotate(Vector3 _Vector, float _Angle)
        {
            float cos = Mathf.Cos(_Angle * Mathf.Deg2Rad), sin = Mathf.Sin(_Angle * Mathf.Deg2Rad);
            return new Vector3(_Vector.x * cos - _Vector.y * sin, _Vector.x * sin + _Vector.y * cos, _Vector.z);
        }

        public void SetParent(Transform _Parent, bool _WorldPositionStays = true)
        {
            Vector3 worldPosition = position;
            float worldAngle = WorldAngle();
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = _Parent;
            if (_Parent != null)
                _Parent.m_Children.Add(this);
            // Only world position and angle are kept here; localScale is left as it was, whereas
            // Unity also adjusts the local scale to keep the world scale.
            if (_WorldPositionStays)
            {
                position = worldPosition;
                m_LocalAngle = worldAngle - (_Parent == null ? 0f : _Parent.WorldAngle());
            }
        }

        // Moves along the object's own axes, as Unity's default Space.Self.
        public void Translate(float _X, float _Y, float _Z)
        {
            position += Rotate(new Vector3(_X, _Y, _Z), WorldAngle());
        }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }
}
