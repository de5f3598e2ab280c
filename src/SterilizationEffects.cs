/*
 * Plays local feedback when a creature's sterility changes: the creature's birth effects on
 * sterilization, or a soothed visual plus the sound parts of its love effects on restoration. A
 * restoration visual left from an earlier call is removed first, even when effects are turned off.
 * Effects spawn with ZNetView init disabled, the flag is restored in finally, and failures are
 * logged as warnings rather than thrown.
 */
namespace OffWithTheirNuts;

using BepInEx.Configuration;
using BepInEx.Logging;
using Jotunn.Managers;
using UnityEngine;

internal sealed class SterilizationEffects(
    ConfigEntry<bool> enabled,
    ManualLogSource logger)
{
    private const string FertilityVisualInstanceName =
        Constants.PluginId + ".FertilityRestorationEffect";

    private readonly ConfigEntry<bool> enabled = enabled;
    private readonly ManualLogSource logger = logger;

    internal void PlayIfEnabled(ZDOID id, bool isSterile)
    {
        ZNetScene? scene = ZNetScene.instance;
        // Needs a local player and a scene, and the creature must be loaded on this peer.
        if (Player.m_localPlayer == null || scene == null)
            return;

        var target = scene.FindInstance(id);
        if (target == null)
            return;
        // Found by its fixed name, since the restoration visual is parented to the creature.
        Transform? existingVisual = target.transform.Find(FertilityVisualInstanceName);
        if (existingVisual != null)
        {
            // Detached first because Destroy only takes effect at the end of the frame, so the old
            // object stops being a child right away.
            existingVisual.SetParent(null);
            UnityEngine.Object.Destroy(existingVisual.gameObject);
        }
        if (!enabled.Value)
            return;

        // Saved so finally restores whatever value the flag had, not simply false.
        var previousInit = ZNetView.m_forceDisableInit;
        try
        {
            // Temporary effects do not need persistent view components.
            ZNetView.m_forceDisableInit = true;
            if (isSterile)
            {
                PlaySterilizationEffect(target);
            }
            else
            {
                PlayFertilityRestorationVfx(target);
                PlayFertilityRestorationSound(target.transform);
            }
        }
        catch (Exception exception)
        {
            logger.LogWarning(
                "Could not play the sterility change effect. " + exception.Message);
        }
        finally
        {
            ZNetView.m_forceDisableInit = previousInit;
        }
    }

    private static void PlaySterilizationEffect(GameObject target)
    {
        var procreation = target.GetComponent<Procreation>();
        if (procreation == null || procreation.m_birthEffects == null)
            return;

        // Birth effects play at the creature's position without a parent.
        procreation.m_birthEffects.Create(
            target.transform.position,
            Quaternion.identity,
            null,
            1f,
            -1,
            ZDOID.None);
    }

    private void PlayFertilityRestorationVfx(GameObject target)
    {
        var character = target.GetComponent<Character>();
        if (character == null)
            return;

        GameObject? effect =
            PrefabManager.Instance.GetPrefab("vfx_creature_soothed");
        if (effect != null)
        {
            // Parented and renamed so the next call can find and remove it.
            UnityEngine.Object.Instantiate(
                effect,
                character.GetCenterPoint(),
                target.transform.rotation,
                target.transform).name = FertilityVisualInstanceName;
            return;
        }
        logger.LogWarning(
            "Could not find the fertility restoration visual effect vfx_creature_soothed.");
    }

    // Plays only the audio parts of the love effects and hides any of their visuals.
    private static void PlayFertilityRestorationSound(Transform target)
    {
        var procreation = target.GetComponent<Procreation>();
        if (procreation == null)
            return;
        EffectList.EffectData[]? loveEffects = procreation.m_loveEffects?.m_effectPrefabs;
        if (loveEffects == null)
            return;

        // Keeps only effect prefabs with an AudioSource somewhere in their hierarchy, inactive
        // children included; null entries are skipped.
        EffectList.EffectData[] soundOnly =
            Array.FindAll(loveEffects, effect =>
                effect?.m_prefab != null &&
                effect.m_prefab.GetComponentInChildren<AudioSource>(true) != null);
        var sound = new EffectList { m_effectPrefabs = soundOnly };
        foreach (GameObject instance in sound.Create(
            target.position,
            Quaternion.identity,
            target,
            1f,
            -1,
            ZDOID.None))
        {
            // Sound prefabs may still carry visuals, so every renderer on the spawned instances is
            // switched off.
            foreach (Renderer renderer in instance.GetComponentsInChildren<Renderer>(true))
                renderer.enabled = false;
        }
    }
}
