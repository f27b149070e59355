// Stand-in of the Unity engine, not the engine: Input fed by the host, KeyCode, and PlayerPrefs kept in a file.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Tab, Space, D, Q, S, Z, UpArrow, DownArrow, RightArrow, LeftArrow, JoystickButton1,
        Joystick1Button7, Joystick1Button8, Joystick1Button9, Joystick2Button7, Joystick2Button8, Joystick2Button9,
        Joystick3Button7, Joystick3Button8, Joystick3Button9, Joystick4Button7, Joystick4Button8, Joystick4Button9
    }

    public static class Input
    {
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Current = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static List<string> s_Joysticks = new List<string>();

        public static bool GetKey(KeyCode _Key) { return s_Current.Contains(_Key); }
        public static bool GetKeyDown(KeyCode _Key) { return s_Current.Contains(_Key) && !s_Previous.Contains(_Key); }
        public static bool GetKeyUp(KeyCode _Key) { return !s_Current.Contains(_Key) && s_Previous.Contains(_Key); }

        public static float GetAxis(string _Name)
        {
            s_Axes.TryGetValue(_Name, out float value);
            return value;
        }

        public static string[] GetJoystickNames() { return s_Joysticks.ToArray(); }

        /// <summary>
        /// Host: the keys held from the next frame on.
        /// </summary>
        public static void SetKeys(IEnumerable<KeyCode> _Keys) { s_Held = new HashSet<KeyCode>(_Keys); }

        /// <summary>
        /// Host: an axis value, held until set again.
        /// </summary>
        public static void SetAxis(string _Name, float _Value) { s_Axes[_Name] = _Value; }

        /// <summary>
        /// Host: joystick _Index (1-4) connected with a name, or disconnected with "".
        /// </summary>
        public static void SetJoystick(int _Index, string _Name)
        {
            while (s_Joysticks.Count < _Index)
                s_Joysticks.Add("");
            s_Joysticks[_Index - 1] = _Name;
        }

        internal static void NextFrame()
        {
            s_Previous = s_Current;
            s_Current = new HashSet<KeyCode>(s_Held);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Values = new Dictionary<string, int>();
        static string s_Path;

        /// <summary>
        /// Host: reads the prefs from a file and writes every change through to it; null keeps them in memory only.
        /// </summary>
        public static void Open(string _Path)
        {
            s_Path = _Path;
            s_Values.Clear();
            if (_Path == null || !File.Exists(_Path))
                return;
            foreach (string line in File.ReadAllLines(_Path))
            {
                string[] parts = line.Split('=');
                s_Values[parts[0]] = int.Parse(parts[1]);
            }
        }

        public static int GetInt(string _Key)
        {
            s_Values.TryGetValue(_Key, out int value);
            return value;
        }

        public static bool HasKey(string _Key) { return s_Values.ContainsKey(_Key); }

        public static void SetInt(string _Key, int _Value)
        {
            s_Values[_Key] = _Value;
            Save();
        }

        public static void DeleteKey(string _Key)
        {
            s_Values.Remove(_Key);
            Save();
        }

        static void Save()
        {
            if (s_Path == null)
                return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in s_Values)
                lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(s_Path, lines);
        }
    }
}
