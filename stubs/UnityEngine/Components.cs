// Stand-in for the Unity engine's collider, renderer and audio components.
namespace UnityEngine;

public sealed class CapsuleCollider : Component
{
    public bool enabled { get; set; } = true;
    public float radius = 0.5f;
    public float height = 2f;
    public Vector3 center;

    /// <summary>
    /// The point of the upright capsule nearest to the given position, or the position itself when
    /// it lies inside.
    /// </summary>
    public Vector3 ClosestPoint(Vector3 position)
    {
        Vector3 middle = transform.position + center;
        float half = MathF.Max(0f, height / 2f - radius);
        var axis = new Vector3(middle.x, Math.Clamp(position.y, middle.y - half, middle.y + half), middle.z);
        Vector3 offset = position - axis;
        float distance = offset.magnitude;
        return distance <= radius ? position : axis + offset * (radius / distance);
    }
}

public sealed class Renderer : Component
{
    public bool enabled { get; set; } = true;
}

public sealed class AudioSource : Behaviour
{
}
