// Stand-in for the Unity engine (it cannot run here): vectors, Mathf and Random.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public static readonly Vector2 zero = new Vector2(0f, 0f);

        public Vector2(float _X, float _Y)
        {
            x = _X;
            y = _Y;
        }

        public static Vector2 operator +(Vector2 _A, Vector2 _B) => new Vector2(_A.x + _B.x, _A.y + _B.y);
        public static Vector2 operator -(Vector2 _A, Vector2 _B) => new Vector2(_A.x - _B.x, _A.y - _B.y);
        public static Vector2 operator *(Vector2 _A, float _D) => new Vector2(_A.x * _D, _A.y * _D);
        /// <summary>
        /// Exact comparison in this stub. Unity's Vector2 == treats vectors within about 1e-5 of
        /// each other as equal.
        /// </summary>
        public static bool operator ==(Vector2 _A, Vector2 _B) => _A.x == _B.x && _A.y == _B.y;
        public static bool operator !=(Vector2 _A, Vector2 _B) => !(_A == _B);
        public static implicit operator Vector3(Vector2 _V) => new Vector3(_V.x, _V.y, 0f);
        public static implicit operator Vector2(Vector3 _V) => new Vector2(_V.x, _V.y);

        public override bool Equals(object _Other) => _Other is Vector2 _v && this == _v;
        public override int GetHashCode() => (x, y).GetHashCode();

        public static float Distance(Vector2 _A, Vector2 _B) => (float)System.Math.Sqrt((_A.x - _B.x) * (_A.x - _B.x) + (_A.y - _B.y) * (_A.y - _B.y));

        /// <summary>
        /// Lands exactly on the target when it is within one step
        /// </summary>
        public static Vector2 MoveTowards(Vector2 _Current, Vector2 _Target, float _MaxDistanceDelta)
        {
            float _distance = Distance(_Current, _Target);
            return _distance <= _MaxDistanceDelta ? _Target : _Current + (_Target - _Current) * (_MaxDistanceDelta / _distance);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _X, float _Y, float _Z)
        {
            x = _X;
            y = _Y;
            z = _Z;
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public static class Mathf
    {
        public static float Clamp(float _Value, float _Min, float _Max) => _Value < _Min ? _Min : _Value > _Max ? _Max : _Value;
        public static float Lerp(float _A, float _B, float _T) => _A + (_B - _A) * Clamp(_T, 0f, 1f);

        public static float MoveTowards(float _Current, float _Target, float _MaxDelta)
        {
            return System.Math.Abs(_Target - _Current) <= _MaxDelta ? _Target : _Current + System.Math.Sign(_Target - _Current) * _MaxDelta;
        }
    }

    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        public static int Range(int _Min, int _Max) => s_Random.Next(_Min, _Max);
    }
}
