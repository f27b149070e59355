// Stand-in of the Unity engine, not the engine: the player loop, scene loading, prefabs, coroutines, Time,
// Application, Debug and Resources. The host registers scenes and assets and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static List<GameObject> s_Live = new List<GameObject>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static HashSet<string> s_Exceptions = new HashSet<string>();
        static int s_Suspend;
        internal static bool s_InFrame;
        internal static string s_PendingScene;

        /// <summary>
        /// Runs one frame as Unity orders it. _Events, such as UI clicks, run after the Updates.
        /// </summary>
        public static void RunFrame(Action _Events = null)
        {
            if (s_PendingScene != null)
                LoadScene();
            s_InFrame = true;
            Time.Advance();
            Input.NextFrame();
            foreach (ParticleSystem particles in Live<ParticleSystem>())
                particles.Advance(Time.deltaTime);
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (!behaviour.m_Started && Running(behaviour, false))
                {
                    behaviour.m_Started = true;
                    Send(behaviour, "Start");
                }
            }
            // FixedUpdate and the physics step run once every frame with that frame's deltaTime,
            // whereas Unity runs them on a fixed timestep, zero or more times a frame.
            SendAll("FixedUpdate");
            Physics2D.Step();
            // No LateUpdate is ever sent, unlike Unity.
            SendAll("Update");
            try
            {
                if (_Events != null)
                    _Events();
            }
            catch (Exception exception)
            {
                LogException(exception, "event");
            }
            RunCoroutines();
            RunDestroys();
            s_InFrame = false;
        }

        internal static void LoadScene()
        {
            string scene = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject gameObject in s_Live.ToArray())
            {
                if (gameObject.transform.parent == null)
                    DestroyNow(gameObject);
            }
            s_Coroutines.Clear();
            s_Suspend++;
            SceneManagement.SceneManager.s_Builders[scene]();
            s_Suspend--;
            foreach (GameObject gameObject in s_Live.ToArray())
            {
                foreach (Component component in gameObject.m_Components.ToArray())
                    Awake(component);
            }
        }

        internal static void Register(GameObject _GameObject) { s_Live.Add(_GameObject); }

        internal static void MakePrefab(GameObject _Root)
        {
            _Root.m_IsPrefab = true;
            s_Live.Remove(_Root);
            foreach (Transform child in _Root.transform)
                MakePrefab(child.gameObject);
        }

        /// <summary>
        /// Live components of type T on active objects, in creation order.
        /// </summary>
        internal static List<T> Live<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in s_Live)
            {
                if (!gameObject.activeInHierarchy)
                    continue;
                foreach (Component component in gameObject.m_Components)
                {
                    if (component is T item)
                        found.Add(item);
                }
            }
            return found;
        }

        static bool Running(MonoBehaviour _Behaviour, bool _MustHaveStarted = true)
        {
            return !_Behaviour.m_Destroyed && _Behaviour.m_Awoken && (_Behaviour.m_Started || !_MustHaveStarted)
                && _Behaviour.gameObject.activeInHierarchy;
        }

        internal static void Awake(Component _Component)
        {
            GameObject gameObject = _Component.gameObject;
            if (_Component is MonoBehaviour behaviour && !behaviour.m_Awoken && s_Suspend == 0 && !gameObject.m_IsPrefab
                && !gameObject.m_Destroyed && gameObject.activeInHierarchy)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake");
            }
        }

        internal static void AwakeTree(GameObject _GameObject)
        {
            foreach (Component component in _GameObject.m_Components.ToArray())
                Awake(component);
            foreach (Transform child in _GameObject.transform)
                AwakeTree(child.gameObject);
        }

        static void SendAll(string _Message)
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (Running(behaviour))
                    Send(behaviour, _Message);
            }
        }

        /// <summary>
        /// Sends a message to every running behaviour of the object, by method name, private ones too.
        /// </summary>
        internal static void SendMessage(GameObject _GameObject, string _Message, object _Argument)
        {
            foreach (Component component in _GameObject.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && Running(behaviour))
                    Send(behaviour, _Message, _Argument);
            }
        }

        static void Send(MonoBehaviour _Behaviour, string _Message, object _Argument = null)
        {
            Type type = _Behaviour.GetType();
            string key = type.FullName + "." + _Message;
            if (!s_Methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type current = type; method == null && current != typeof(MonoBehaviour); current = current.BaseType)
                {
                    method = current.GetMethod(_Message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly);
                }
                s_Methods[key] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(_Behaviour, method.GetParameters().Length == 0 ? null : new[] { _Argument });
            }
            catch (TargetInvocationException exception)
            {
                LogException(exception.InnerException, type.Name + "." + _Message);
            }
        }

        // As in Unity, an exception in a script is logged and the frame goes on; a repeat is logged once.
        static void LogException(Exception _Exception, string _Where)
        {
            string message = _Exception.GetType().Name + ": " + _Exception.Message + " (" + _Where + ")";
            // Each distinct message text is printed only the first time, whereas Unity's log
            // records every occurrence.
            if (s_Exceptions.Add(message))
                Debug.LogError(message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour _Owner, IEnumerator _Routine)
        {
            // The coroutine starts even on an inactive object, whereas Unity refuses and logs an
            // error.
            Coroutine coroutine = new Coroutine { m_Owner = _Owner, m_Routine = _Routine };
            Step(coroutine);
            if (!coroutine.m_Done)
                s_Coroutines.Add(coroutine);
            return coroutine;
        }

        static void Step(Coroutine _Coroutine)
        {
            try
            {
                _Coroutine.m_Done = !_Coroutine.m_Routine.MoveNext();
            }
            catch (Exception exception)
            {
                LogException(exception, _Coroutine.m_Owner.GetType().Name + " coroutine");
                _Coroutine.m_Done = true;
            }
            // Only WaitForSeconds is understood here; any other yielded value, including a nested
            // IEnumerator or Coroutine, just resumes next frame, whereas Unity waits for a nested
            // routine to finish.
            WaitForSeconds wait = _Coroutine.m_Done ? null : _Coroutine.m_Routine.Current as WaitForSeconds;
            _Coroutine.m_WaitUntil = wait == null ? 0 : Time.s_Time + wait.m_Seconds;
            _Coroutine.m_Frame = Time.frameCount;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                MonoBehaviour owner = coroutine.m_Owner;
                // A coroutine on an inactive object is kept and resumes once the object is active
                // again, whereas Unity stops coroutines when their object is deactivated.
                if (!coroutine.m_Done && !owner.m_Destroyed && owner.gameObject.activeInHierarchy)
                {
                    if (coroutine.m_Frame < Time.frameCount && Time.s_Time >= coroutine.m_WaitUntil)
                        Step(coroutine);
                    if (!coroutine.m_Done)
                        continue;
                }
                s_Coroutines.Remove(coroutine);
            }
        }

        internal static void Destroy(Object _Object, float _Delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(_Object, Time.s_Time + _Delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> destroy in s_Destroys.ToArray())
            {
                if (destroy.Value <= Time.s_Time)
                {
                    s_Destroys.Remove(destroy);
                    DestroyNow(destroy.Key);
                }
            }
        }

        static void DestroyNow(Object _Object)
        {
            if (_Object.m_Destroyed)
                return;
            if (_Object is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform)
                    DestroyNow(child.gameObject);
                foreach (Component component in gameObject.m_Components.ToArray())
                    DestroyNow(component);
                gameObject.m_Destroyed = true;
                s_Live.Remove(gameObject);
                gameObject.transform.SetParent(null);
                return;
            }
            if (_Object is MonoBehaviour behaviour && behaviour.m_Awoken)
                Send(behaviour, "OnDestroy");
            _Object.m_Destroyed = true;
            // A Transform destroyed on its own is marked destroyed but stays on its object,
            // whereas Unity refuses to destroy a Transform.
            if (_Object is Component component2 && !(component2 is Transform))
                component2.gameObject.m_Components.Remove(component2);
        }

        /// <summary>
        /// Clones a hierarchy. Every reference inside it points at the clone; the clone awakes before it is returned.
        /// </summary>
        internal static GameObject Clone(GameObject _Original, Transform _Parent)
        {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            s_Suspend++;
            GameObject root = CloneTree(_Original, clones);
            foreach (KeyValuePair<Object, Object> pair in clones)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, clones);
            }
            root.transform.SetParent(_Parent, false);
            s_Suspend--;
            AwakeTree(root);
            return root;
        }

        static GameObject CloneTree(GameObject _Original, Dictionary<Object, Object> _Clones)
        {
            // The root keeps the original's name, whereas Unity appends "(Clone)" to it.
            GameObject clone = new GameObject(_Original.name) { layer = _Original.layer, m_Active = _Original.m_Active };
            _Clones[_Original] = clone;
            _Clones[_Original.transform] = clone.transform;
            clone.transform.localPosition = _Original.transform.localPosition;
            clone.transform.localRotation = _Original.transform.localRotation;
            clone.transform.localScale = _Original.transform.localScale;
            foreach (Component component in _Original.m_Components)
            {
                if (component is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(component.GetType());
                copy.m_GameObject = clone;
                clone.m_Components.Add(copy);
                _Clones[component] = copy;
            }
            foreach (Transform child in _Original.transform)
                CloneTree(child.gameObject, _Clones).transform.SetParent(clone.transform, false);
            return clone;
        }

        static void CopyFields(object _From, object _To, Dictionary<Object, Object> _Clones)
        {
            for (Type type = _From.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly))
                {
                    // Every field is copied, including private and non-serialized ones, and lists
                    // or arrays are shared rather than copied; Unity copies only serialized fields
                    // and gives the clone its own lists and arrays.
                    field.SetValue(_To, Remap(field.GetValue(_From), _Clones));
                }
            }
        }

        static object Remap(object _Value, Dictionary<Object, Object> _Clones)
        {
            return _Value is Object item && _Clones.TryGetValue(item, out Object clone) ? clone : _Value;
        }
    }

    public static class Time
    {
        internal static double s_Time;

        public static float timeScale = 1f;
        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            // The step is fixed at timeScale over the target rate, for example 1/60 s when no rate
            // is set, instead of the measured frame time that Unity uses.
            deltaTime = timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            s_Time += deltaTime;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isEditor { get { return false; } }
    }

    public static class Debug
    {
        public static void Log(object _Message) { Console.WriteLine(_Message); }
        public static void LogWarning(object _Message) { Console.WriteLine("warning: " + _Message); }
        public static void LogError(object _Message) { Console.WriteLine("error: " + _Message); }
    }

    public static class Resources
    {
        static List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();

        /// <summary>
        /// Host: makes an asset loadable from the path, as a file under a Resources folder.
        /// </summary>
        public static void Register(string _Path, Object _Asset) { s_Assets.Add(new KeyValuePair<string, Object>(_Path, _Asset)); }

        /// <summary>
        /// Host: turns a hierarchy into a prefab asset, out of the scene: never updated, found or destroyed.
        /// </summary>
        public static GameObject MakePrefab(GameObject _Root)
        {
            PlayerLoop.MakePrefab(_Root);
            return _Root;
        }

        public static Object[] LoadAll(string _Path) { return LoadAll<Object>(_Path); }

        public static T[] LoadAll<T>(string _Path) where T : Object
        {
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, Object> asset in s_Assets)
            {
                if (asset.Key == _Path && asset.Value is T item)
                    found.Add(item);
            }
            return found.ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();

        /// <summary>
        /// Host: the builder that creates the scene's objects, as the scene file would.
        /// </summary>
        public static void Register(string _Name, Action _Builder) { s_Builders[_Name] = _Builder; }

        /// <summary>
        /// From a script, the load happens at the start of the next frame; from the host, at once.
        /// </summary>
        public static void LoadScene(string _Name)
        {
            PlayerLoop.s_PendingScene = _Name;
            if (!PlayerLoop.s_InFrame)
                PlayerLoop.LoadScene();
        }
    }
}
