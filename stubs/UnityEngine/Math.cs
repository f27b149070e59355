// Stand-in of the Unity engine, not the engine: vectors, z rotations, colours, Mathf, Random and curves.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float _X, float _Y) { x = _X; y = _Y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public Vector2 normalized { get { float length = magnitude; return length > 1e-5f ? this / length : zero; } }

        public static float Distance(Vector2 _A, Vector2 _B) { return (_A - _B).magnitude; }

        public static Vector2 operator +(Vector2 _A, Vector2 _B) { return new Vector2(_A.x + _B.x, _A.y + _B.y); }
        public static Vector2 operator -(Vector2 _A, Vector2 _B) { return new Vector2(_A.x - _B.x, _A.y - _B.y); }
        public static Vector2 operator -(Vector2 _A) { return new Vector2(-_A.x, -_A.y); }
        public static Vector2 operator *(Vector2 _A, Vector2 _B) { return new Vector2(_A.x * _B.x, _A.y * _B.y); }
        public static Vector2 operator *(Vector2 _A, float _D) { return new Vector2(_A.x * _D, _A.y * _D); }
        public static Vector2 operator *(float _D, Vector2 _A) { return _A * _D; }
        public static Vector2 operator /(Vector2 _A, float _D) { return new Vector2(_A.x / _D, _A.y / _D); }
        public static bool operator ==(Vector2 _A, Vector2 _B) { return (_A - _B).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector2 _A, Vector2 _B) { return !(_A == _B); }
        public static implicit operator Vector2(Vector3 _V) { return new Vector2(_V.x, _V.y); }
        public static implicit operator Vector3(Vector2 _V) { return new Vector3(_V.x, _V.y, 0f); }

        public override bool Equals(object _Other) { return _Other is Vector2 other && this == other; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float _X, float _Y, float _Z) { x = _X; y = _Y; z = _Z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public void Set(float _X, float _Y, float _Z) { x = _X; y = _Y; z = _Z; }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { float length = magnitude; return length > 1e-5f ? this / length : zero; } }

        public static float Dot(Vector3 _A, Vector3 _B) { return _A.x * _B.x + _A.y * _B.y + _A.z * _B.z; }
        public static float Distance(Vector3 _A, Vector3 _B) { return (_A - _B).magnitude; }

        public static Vector3 Lerp(Vector3 _A, Vector3 _B, float _T) { return _A + (_B - _A) * Mathf.Clamp01(_T); }

        public static Vector3 Project(Vector3 _Vector, Vector3 _Normal)
        {
            float sqr = Dot(_Normal, _Normal);
            return sqr < 1e-10f ? zero : _Normal * (Dot(_Vector, _Normal) / sqr);
        }

        // A negative step moves away from the target.
        public static Vector3 MoveTowards(Vector3 _Current, Vector3 _Target, float _MaxDelta)
        {
            Vector3 difference = _Target - _Current;
            float distance = difference.magnitude;
            if (distance == 0f || (_MaxDelta >= 0f && distance <= _MaxDelta))
                return _Target;
            return _Current + difference / distance * _MaxDelta;
        }

        public static Vector3 SmoothDamp(Vector3 _Current, Vector3 _Target, ref Vector3 _Velocity, float _SmoothTime)
        {
            return new Vector3(Mathf.SmoothDamp(_Current.x, _Target.x, ref _Velocity.x, _SmoothTime),
                               Mathf.SmoothDamp(_Current.y, _Target.y, ref _Velocity.y, _SmoothTime),
                               Mathf.SmoothDamp(_Current.z, _Target.z, ref _Velocity.z, _SmoothTime));
        }

        public static Vector3 operator +(Vector3 _A, Vector3 _B) { return new Vector3(_A.x + _B.x, _A.y + _B.y, _A.z + _B.z); }
        public static Vector3 operator -(Vector3 _A, Vector3 _B) { return new Vector3(_A.x - _B.x, _A.y - _B.y, _A.z - _B.z); }
        public static Vector3 operator -(Vector3 _A) { return new Vector3(-_A.x, -_A.y, -_A.z); }
        public static Vector3 operator *(Vector3 _A, float _D) { return new Vector3(_A.x * _D, _A.y * _D, _A.z * _D); }
        public static Vector3 operator *(float _D, Vector3 _A) { return _A * _D; }
        public static Vector3 operator /(Vector3 _A, float _D) { return new Vector3(_A.x / _D, _A.y / _D, _A.z / _D); }
        public static bool operator ==(Vector3 _A, Vector3 _B) { return (_A - _B).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 _A, Vector3 _B) { return !(_A == _B); }

        public override bool Equals(object _Other) { return _Other is Vector3 other && this == other; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
    }

    /// <summary>
    /// A rotation about z alone, enough for 2D.
    /// </summary>
    public struct Quaternion
    {
        float m_Z;

        internal Quaternion(float _Z) { m_Z = _Z; }

        public static Quaternion identity { get { return new Quaternion(0f); } }

        /// <summary>
        /// Keeps only _Angle times the z part of the axis, so rotation about x or y is lost, unlike
        /// Unity's full rotation.
        /// </summary>
        public static Quaternion AngleAxis(float _Angle, Vector3 _Axis) { return new Quaternion(_Angle * _Axis.z); }

        public Vector3 eulerAngles { get { return new Vector3(0f, 0f, Mathf.Repeat(m_Z, 360f)); } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float _R, float _G, float _B, float _A = 1f) { r = _R; g = _G; b = _B; a = _A; }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f); } }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float _F) { return Math.Abs(_F); }
        public static float Min(float _A, float _B) { return Math.Min(_A, _B); }
        public static float Cos(float _F) { return (float)Math.Cos(_F); }
        public static float Sin(float _F) { return (float)Math.Sin(_F); }
        public static float Atan2(float _Y, float _X) { return (float)Math.Atan2(_Y, _X); }
        public static int FloorToInt(float _F) { return (int)Math.Floor(_F); }
        public static float Clamp(float _F, float _Min, float _Max) { return _F < _Min ? _Min : _F > _Max ? _Max : _F; }
        public static float Clamp01(float _F) { return Clamp(_F, 0f, 1f); }
        public static float Lerp(float _A, float _B, float _T) { return _A + (_B - _A) * Clamp01(_T); }
        public static float Repeat(float _T, float _Length) { return _T - (float)Math.Floor(_T / _Length) * _Length; }

        /// <summary>
        /// Critically damped spring toward the target over about _SmoothTime seconds of frame time.
        /// </summary>
        public static float SmoothDamp(float _Current, float _Target, ref float _Velocity, float _SmoothTime)
        {
            float deltaTime = Time.deltaTime;
            float omega = 2f / Math.Max(0.0001f, _SmoothTime);
            float x = omega * deltaTime;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = _Current - _Target;
            float temp = (_Velocity + omega * change) * deltaTime;
            _Velocity = (_Velocity - omega * temp) * decay;
            float output = _Target + (change + temp) * decay;
            if (_Target - _Current > 0f == output > _Target)
            {
                output = _Target;
                _Velocity = 0f;
            }
            return output;
        }

        // Turns the shortest way round.
        public static float SmoothDampAngle(float _Current, float _Target, ref float _Velocity, float _SmoothTime)
        {
            float delta = Repeat(_Target - _Current, 360f);
            if (delta > 180f)
                delta -= 360f;
            return SmoothDamp(_Current, _Current + delta, ref _Velocity, _SmoothTime);
        }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static void InitState(int _Seed) { s_Random = new System.Random(_Seed); }

        // The maximum is excluded, as in Unity.
        public static int Range(int _Min, int _Max) { return _Min >= _Max ? _Min : s_Random.Next(_Min, _Max); }

        /// <summary>
        /// NextDouble stays below 1, so the maximum is never returned here, while Unity's float
        /// Range can return it.
        /// </summary>
        public static float Range(float _Min, float _Max) { return _Min + (float)s_Random.NextDouble() * (_Max - _Min); }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float _Time, float _Value) { time = _Time; value = _Value; }
    }

    /// <summary>
    /// Linear between its keys, clamped outside them.
    /// </summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] _Keys) { keys = _Keys; }

        /// <summary>
        /// Interpolates in a straight line between keys and ignores tangents, while Unity's curves
        /// are smooth between keys.
        /// </summary>
        public float Evaluate(float _Time)
        {
            if (_Time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (_Time <= keys[i].time)
                {
                    Keyframe from = keys[i - 1], to = keys[i];
                    return from.value + (to.value - from.value) * (_Time - from.time) / (to.time - from.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
