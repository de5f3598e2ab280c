// Stand-in for the Unity engine's vector, rotation and math types.
namespace UnityEngine;

using System.Globalization;

public readonly struct Vector3 : IEquatable<Vector3>
{
    public readonly float x;
    public readonly float y;
    public readonly float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => a.Equals(b);
    public static bool operator !=(Vector3 a, Vector3 b) => !a.Equals(b);

    public bool Equals(Vector3 other) => x == other.x && y == other.y && z == other.z;
    public override bool Equals(object? other) => other is Vector3 vector && Equals(vector);
    public override int GetHashCode() => HashCode.Combine(x, y, z);

    public override string ToString() =>
        string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

public readonly struct Quaternion
{
    public static Quaternion identity => default;
}

public static class Mathf
{
    public static float Max(float a, float b) => MathF.Max(a, b);
    public static float Abs(float value) => MathF.Abs(value);
}
