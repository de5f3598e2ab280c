// Stand-in for the game's creatures: characters, the player, taming and breeding.
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    public string m_name = "";

    public float GetHoverOffset() => 0f;

    public Vector3 GetCenterPoint()
    {
        CapsuleCollider? collider = GetComponent<CapsuleCollider>();
        return collider != null ? transform.position + collider.center : transform.position;
    }
}

public sealed class Player : Character
{
    public static Player? m_localPlayer;

    public float m_maxInteractDistance = 5f;
    private Character? m_hoveringCreature;

    public Character? GetHoverCreature() => m_hoveringCreature;

    /// <summary>
    /// Puts the crosshair on a creature, or on nothing.
    /// </summary>
    public void LookAt(Character? creature) => m_hoveringCreature = creature;

    /// <summary>
    /// No menu, chat or console of the game is open in the host, so input always goes to play.
    /// </summary>
    private bool TakeInput() => true;

    private void OnDestroy()
    {
        if (m_localPlayer == this)
            m_localPlayer = null;
    }
}

public sealed class Tameable : MonoBehaviour
{
    private ZNetView m_nview = null!;
    private Character m_character = null!;

    private void Awake()
    {
        m_nview = GetComponent<ZNetView>()!;
        m_character = GetComponent<Character>()!;
    }

    public bool IsTamed() => m_nview.IsValid() && m_nview.GetZDO()!.GetBool(ZDOVars.s_tamed);

    /// <summary>
    /// A tamed creature shows its name and its action lines; a wild one shows nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetHoverText() =>
        IsTamed() ? m_character.m_name + " ( Tame )\n[<color=yellow><b>E</b></color>] Pet" : "";
}

/// <summary>
/// Marks a creature that is still young.
/// </summary>
public sealed class Growup : MonoBehaviour
{
}

/// <summary>
/// Each interval an owned, tamed creature that is ready and has a ready partner of its kind nearby
/// gains a love point; at the threshold it becomes pregnant, and after the pregnancy it gives birth
/// to its young beside it.
/// </summary>
public sealed class Procreation : MonoBehaviour
{
    private static readonly List<Procreation> loaded = new();

    public float m_updateInterval = 1f;
    public int m_requiredLovePoints = 3;
    public float m_pregnancyDuration = 3f;
    public float m_partnerCheckRange = 10f;
    public GameObject? m_offspring;
    public EffectList m_birthEffects = new();
    public EffectList m_loveEffects = new();
    private ZNetView m_nview = null!;
    private Tameable m_tameable = null!;
    private double nextUpdate;

    private void Awake()
    {
        m_nview = GetComponent<ZNetView>()!;
        m_tameable = GetComponent<Tameable>()!;
        nextUpdate = Engine.Now + m_updateInterval;
        loaded.Add(this);
    }

    private void OnDestroy() => loaded.Remove(this);

    private void Update()
    {
        if (Engine.Now < nextUpdate)
            return;
        nextUpdate = Engine.Now + m_updateInterval;
        Procreate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Procreate()
    {
        if (!m_nview.IsValid() || !m_nview.IsOwner() || !m_tameable.IsTamed())
            return;
        ZDO zdo = m_nview.GetZDO()!;
        double now = ZNet.instance!.GetTimeSeconds();
        long pregnant = zdo.GetLong(ZDOVars.s_pregnant);
        if (pregnant != 0)
        {
            if (now - pregnant / (double)TimeSpan.TicksPerSecond >= m_pregnancyDuration)
                GiveBirth(zdo);
            return;
        }

        if (!ReadyForProcreation() || !HasPartner(zdo))
            return;
        int lovePoints = zdo.GetInt(ZDOVars.s_lovePoints) + 1;
        m_loveEffects.Create(transform.position, Quaternion.identity);
        if (lovePoints < m_requiredLovePoints)
        {
            zdo.Set(ZDOVars.s_lovePoints, lovePoints);
            return;
        }
        zdo.Set(ZDOVars.s_lovePoints, 0);
        zdo.Set(ZDOVars.s_pregnant, (long)(now * TimeSpan.TicksPerSecond));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ReadyForProcreation() =>
        m_tameable.IsTamed() && m_nview.GetZDO()!.GetLong(ZDOVars.s_pregnant) == 0 && GetComponent<Growup>() == null;

    private bool HasPartner(ZDO zdo) => loaded.Any(other =>
        other != this &&
        other.m_nview.GetZDO()?.GetPrefab() == zdo.GetPrefab() &&
        other.ReadyForProcreation() &&
        (other.transform.position - transform.position).magnitude <= m_partnerCheckRange);

    private void GiveBirth(ZDO zdo)
    {
        zdo.Set(ZDOVars.s_pregnant, 0L);
        if (m_offspring == null)
            return;
        Vector3 position = transform.position + new Vector3(1f, 0f, 0f);
        ZDO young = ZDOMan.instance!.CreateNewZDO(position, m_offspring.name.GetStableHashCode());
        young.Set(ZDOVars.s_tamed, true);
        Console.WriteLine($"birth {m_offspring.name} {young.m_uid} at {position}");
        m_birthEffects.Create(position, Quaternion.identity);
    }
}
