// Stand-in for the game's scene: its prefabs (creatures, the player and blank effect placeholders),
// and the live objects of the records within 64 m of the local player.
using UnityEngine;

public sealed class ZNetScene : MonoBehaviour
{
    internal const float LoadRange = 64f;

    public static ZNetScene? instance;

    public readonly List<GameObject> m_prefabs = new();
    private readonly Dictionary<ZDO, ZNetView> m_instances = new();

    private void Awake()
    {
        instance = this;
        m_prefabs.AddRange(CreatePrefabs());
    }

    /// <summary>
    /// Leaving the world takes its live objects with it.
    /// </summary>
    private void OnDestroy()
    {
        foreach (ZNetView view in m_instances.Values)
        {
            if (view != null)
                DestroyImmediate(view.gameObject);
        }
        m_instances.Clear();
        if (instance == this)
            instance = null;
    }

    public GameObject? GetPrefab(int hash) => m_prefabs.Find(prefab => prefab.name.GetStableHashCode() == hash);

    public GameObject? GetPrefab(string name) => m_prefabs.Find(prefab => prefab.name == name);

    public GameObject? FindInstance(ZDOID id)
    {
        ZDO? zdo = ZDOMan.instance?.GetZDO(id);
        return zdo != null && m_instances.TryGetValue(zdo, out ZNetView? view) && view != null ? view.gameObject : null;
    }

    /// <summary>
    /// Makes the live object of a record from its prefab.
    /// </summary>
    public GameObject? CreateObject(ZDO zdo)
    {
        GameObject? prefab = GetPrefab(zdo.GetPrefab());
        if (prefab == null)
            return null;
        ZNetView.m_initZDO = zdo;
        GameObject created = Instantiate(prefab, zdo.GetPosition(), Quaternion.identity);
        m_instances[zdo] = created.GetComponent<ZNetView>()!;
        return created;
    }

    /// <summary>
    /// Loads the records near the local player and unloads the others; an owned object writes its
    /// position to its record, another follows its record.
    /// </summary>
    private void Update()
    {
        ZDOMan? manager = ZDOMan.instance;
        if (manager == null)
            return;
        Vector3? center = Player.m_localPlayer?.transform.position;
        bool Near(ZDO zdo) => center != null && (zdo.GetPosition() - center.Value).magnitude <= LoadRange;

        foreach ((ZDO zdo, ZNetView view) in m_instances.ToArray())
        {
            if (view != null && zdo.IsOwner())
                zdo.SetPosition(view.transform.position);
            else if (view != null)
                view.transform.position = zdo.GetPosition();
            if (view == null || !Near(zdo))
            {
                m_instances.Remove(zdo);
                if (view != null)
                    Destroy(view.gameObject);
            }
        }

        foreach (ZDO zdo in manager.Objects.ToArray())
        {
            if (!m_instances.ContainsKey(zdo) && Near(zdo))
                CreateObject(zdo);
        }
    }

    private static List<GameObject> CreatePrefabs()
    {
        List<GameObject> prefabs =
        [
            Prefab("vfx_creature_soothed", typeof(Renderer)),
            Prefab("Player", typeof(ZNetView), typeof(Player), typeof(CapsuleCollider)),
            Prefab("Deer", typeof(ZNetView), typeof(Character), typeof(CapsuleCollider)),
        ];
        GameObject piggy = Creature(prefabs, "Boar_piggy", "boar", null, typeof(Growup));
        Creature(prefabs, "Boar", "boar", piggy);
        Creature(prefabs, "Wolf", "wolf", null);
        return prefabs;
    }

    /// <summary>
    /// A tameable, breeding creature with its kind's birth and love effects; one without young of
    /// its own bears its kind.
    /// </summary>
    private static GameObject Creature(List<GameObject> prefabs, string name, string kind, GameObject? young, params Type[] extra)
    {
        GameObject creature = Prefab(name, [typeof(ZNetView), typeof(Character), typeof(Tameable), typeof(Procreation), typeof(CapsuleCollider), .. extra]);
        prefabs.Add(creature);
        Procreation procreation = creature.GetComponent<Procreation>()!;
        procreation.m_offspring = young ?? creature;
        procreation.m_birthEffects = Effects(prefabs, ($"vfx_{kind}_birth", typeof(Renderer)));
        procreation.m_loveEffects = Effects(prefabs, ($"vfx_{kind}_love", typeof(Renderer)), ($"sfx_{kind}_love", typeof(AudioSource)));
        return creature;
    }

    /// <summary>
    /// Blank effect placeholders, each made once and shared by the creatures of a kind.
    /// </summary>
    private static EffectList Effects(List<GameObject> prefabs, params (string Name, Type Component)[] effects)
    {
        var list = new EffectList();
        foreach ((string name, Type component) in effects)
        {
            GameObject? effect = prefabs.Find(prefab => prefab.name == name);
            if (effect == null)
                prefabs.Add(effect = Prefab(name, component));
            list.m_effectPrefabs = [.. list.m_effectPrefabs, new EffectList.EffectData { m_prefab = effect }];
        }
        return list;
    }

    /// <summary>
    /// A prefab is an inactive object: its behaviours wake only in its copies.
    /// </summary>
    private static GameObject Prefab(string name, params Type[] components)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        foreach (Type component in components)
            prefab.AddComponent(component);
        if (prefab.GetComponent<Character>() is Character character)
            character.m_name = name;
        return prefab;
    }
}

public sealed class ZNetView : MonoBehaviour
{
    /// <summary>
    /// While set, a new object takes no record.
    /// </summary>
    public static bool m_forceDisableInit;

    /// <summary>
    /// The record that the next object made by the scene takes.
    /// </summary>
    internal static ZDO? m_initZDO;

    private ZDO? m_zdo;

    private void Awake()
    {
        if (m_forceDisableInit)
            return;
        m_zdo = m_initZDO;
        m_initZDO = null;
    }

    public ZDO? GetZDO() => m_zdo;

    public bool IsValid() => m_zdo != null;

    public bool IsOwner() => m_zdo != null && m_zdo.IsOwner();
}
