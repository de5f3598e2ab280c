// Stand-in for the Unity player loop: the host runs its frames; behaviours get Awake, Update and
// OnDestroy, coroutines advance and deferred destroys happen at the end of a frame.
namespace UnityEngine;

public static class Engine
{
    private static readonly List<MonoBehaviour> behaviours = new();
    private static readonly List<Coroutine> coroutines = new();
    private static readonly List<GameObject> destroyQueue = new();

    /// <summary>
    /// Seconds since start, advanced by each frame.
    /// </summary>
    public static double Now { get; private set; }

    public static void RunFrame(double deltaSeconds)
    {
        Now += deltaSeconds;
        foreach (MonoBehaviour behaviour in behaviours.ToArray())
        {
            if (behaviour != null && behaviour.enabled)
                Messages.Send(behaviour, "Update");
        }

        foreach (Coroutine coroutine in coroutines.ToArray())
        {
            if (coroutines.Contains(coroutine) && !coroutine.Step())
                coroutines.Remove(coroutine);
        }

        foreach (GameObject gameObject in destroyQueue.ToArray())
            DestroyNow(gameObject);
        destroyQueue.Clear();
    }

    /// <summary>
    /// Destroys every object that is still awake, as quitting does.
    /// </summary>
    public static void DestroyAll()
    {
        foreach (MonoBehaviour behaviour in behaviours.ToArray())
            DestroyNow(behaviour.gameObject);
    }

    internal static void Wake(MonoBehaviour behaviour)
    {
        if (behaviour.awake)
            return;
        behaviour.awake = true;
        behaviours.Add(behaviour);
        Messages.Send(behaviour, "Awake");
    }

    internal static void Start(Coroutine coroutine)
    {
        if (coroutine.Step())
            coroutines.Add(coroutine);
    }

    internal static void StopCoroutines(MonoBehaviour owner) =>
        coroutines.RemoveAll(coroutine => ReferenceEquals(coroutine.Owner, owner));

    internal static void DestroyLater(GameObject gameObject) => destroyQueue.Add(gameObject);

    internal static void DestroyNow(GameObject gameObject)
    {
        if (gameObject.IsDestroyed)
            return;
        foreach (Transform child in gameObject.transform.children.ToArray())
            DestroyNow(child.gameObject);
        foreach (MonoBehaviour behaviour in gameObject.Components.OfType<MonoBehaviour>())
        {
            if (behaviours.Remove(behaviour))
                Messages.Send(behaviour, "OnDestroy");
            StopCoroutines(behaviour);
        }
        gameObject.transform.SetParent(null);
        gameObject.MarkDestroyed();
    }
}
