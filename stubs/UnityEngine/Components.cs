// Stand-in of the Unity engine, not the engine: components with no rendering or sound behind them, which hold what
// the scripts set and read; audio prints one line a sound.
using System;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class LineRenderer : Component
    {
        Vector3[] m_Positions = new Vector3[0];

        public bool enabled = true;
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int _Index, Vector3 _Position) { m_Positions[_Index] = _Position; }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        public Vector3 ViewportToWorldPoint(Vector3 _Viewport)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (_Viewport.x - 0.5f) * 2f * orthographicSize * aspect,
                               center.y + (_Viewport.y - 0.5f) * 2f * orthographicSize, _Viewport.z);
        }
    }

    public class ParticleSystem : Component
    {
        float m_Duration = 5f;
        bool m_Loop = true;
        MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        MinMaxGradient m_LifetimeColor = new MinMaxGradient(Color.white);
        MinMaxCurve m_StartRotation;
        float m_Time;
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public float time { get { return m_Time; } }
        public MainModule main { get { return new MainModule { m_System = this }; } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { m_System = this }; } }

        public void Play()
        {
            if (!m_Playing)
                m_Time = 0f;
            m_Playing = true;
        }

        public void Stop() { m_Playing = false; }

        /// <summary>
        /// Does nothing in this stub, while Unity emits _Count particles.
        /// </summary>
        public void Emit(int _Count) { }

        // A system that does not loop stops at the end of its duration.
        internal void Advance(float _DeltaTime)
        {
            if (!m_Playing)
                return;
            m_Time += _DeltaTime;
            if (!m_Loop && m_Time >= m_Duration)
                m_Playing = false;
        }

        public struct MainModule
        {
            internal ParticleSystem m_System;

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public MinMaxCurve startRotation { get { return m_System.m_StartRotation; } set { m_System.m_StartRotation = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem m_System;

            public MinMaxGradient color { get { return m_System.m_LifetimeColor; } set { m_System.m_LifetimeColor = value; } }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color _Color) { color = _Color; }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float _Constant) { return new MinMaxCurve { constant = _Constant }; }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Prints the clip's name instead of playing any sound.
        /// </summary>
        public void PlayOneShot(AudioClip _Clip) { Console.WriteLine("audio: " + _Clip.name); }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 _Center, float _Radius) { }
        public static void DrawLine(Vector3 _From, Vector3 _To) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string _Header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float _Min, float _Max) { }
    }

    public class HideInInspector : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName, fileName;
        public int order;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// Prints the snapshot's name and ignores _Time, while Unity blends the mixer to the
        /// snapshot over that time.
        /// </summary>
        public void TransitionTo(float _Time) { System.Console.WriteLine("audio: " + name); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
