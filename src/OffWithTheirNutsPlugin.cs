/*
 * Lets players toggle a sterility flag on tamed animals with a hotkey, and keeps sterile animals
 * from breeding. Awake builds the language tracker, hotkey, settings and server sync, then applies
 * Harmony patches, and removes the patches again if any step throws. A toggle reaches StartChange
 * on the server, which validates it and runs a coroutine that writes the flag through
 * NetworkSterilityWrites. A world reset scans every ZDO record and clears sterile flags the same
 * way. Patches add sterility text to hover text and block procreation, and custom Configuration
 * Manager drawers show the world settings, reset and cleanup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using HarmonyLib;
using Jotunn.Utils;
using UnityEngine;

namespace OffWithTheirNuts;

/// <summary>
/// Jotunn's compatibility check requires the mod on every peer, with versions compared down to the
/// patch number.
/// </summary>
[BepInPlugin(Constants.PluginId, Constants.PluginName, Constants.PluginVersion)]
[BepInDependency(Jotunn.Main.ModGuid, BepInDependency.DependencyFlags.HardDependency)]
[NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.Patch)]
public sealed class OffWithTheirNutsPlugin : BaseUnityPlugin
{
    /// <summary>
    /// These strings are the stored config section and key identifiers. The text shown to players
    /// comes from the text resources through UpdateConfigLabels, and each Order value sorts an
    /// entry within its section.
    /// </summary>
    private const string KeySectionModActivation = "keySectionModActivation";
    private const string KeyEnableMod = "keyEnableMod";
    private const int OrderEnableMod = 0;
    private const string KeySectionPersonalSettings = "keySectionPersonalSettings";
    private const string KeySterilizationShortcut = "keySterilizationShortcut";
    private const int OrderToggleSterilization = 1;
    private const string KeySterilizationEffects = "keySterilizationEffects";
    private const int OrderSterilizationEffects = 0;
    private const string KeySectionWorldAdministration = "keySectionWorldAdministration";
    private const string KeyIrreversibleSterilization = "keyIrreversibleSterilization";
    private const int OrderIrreversibleSterilization = 2;
    private const string KeyResetRestrictions = "keyResetRestrictions";
    private const int OrderResetRestrictions = 1;
    private const string KeyRemoveModData = "keyRemoveModData";
    private const int OrderRemoveModData = 0;

    private ConfigEntry<bool> enabledSetting;
    private ConfigEntry<bool> irreversibleSterilizationSetting;
    private ConfigEntry<KeyboardShortcut> shortcutSetting;
    private ConfigEntry<bool> effectsSetting;
    /// <summary>
    /// IDs of animals whose toggle coroutine is still running. A second request for the same ID is
    /// answered with ChangePending, a reset waits until the set is empty, and cleanup refuses while
    /// it holds any ID.
    /// </summary>
    private readonly HashSet<ZDOID> individualChanges = new HashSet<ZDOID>();
    private readonly ConfigurationManagerAttributes enabledAttributes = new ConfigurationManagerAttributes();
    private readonly ConfigurationManagerAttributes irreversibleSterilizationAttributes = new ConfigurationManagerAttributes();
    private readonly ConfigurationManagerAttributes shortcutAttributes = new ConfigurationManagerAttributes();
    private readonly ConfigurationManagerAttributes effectsAttributes = new ConfigurationManagerAttributes();
    private readonly ConfigurationManagerAttributes resetAttributes = new ConfigurationManagerAttributes();
    private readonly ConfigurationManagerAttributes cleanupAttributes = new ConfigurationManagerAttributes();
    private readonly AnimalHoverText animalHoverText = new AnimalHoverText();
    /// <summary>
    /// Assigned only at the end of a successful Awake. The patches and static accessors therefore
    /// see null when initialization failed or the plugin was destroyed.
    /// </summary>
    private static OffWithTheirNutsPlugin instance;
    private Harmony harmony;
    private ServerSync serverSync;
    private SterilizationHotkey hotkey;
    private GameUiLanguage uiLanguage;
    /// <summary>
    /// Reflective access to ZDOMan's private m_objectsByID dictionary. Reset and cleanup use it to
    /// reach every record, including ones with no loaded object.
    /// </summary>
    private AccessTools.FieldRef<ZDOMan, Dictionary<ZDOID, ZDO>> worldObjects;
    /// <summary>
    /// True from the moment a reset is accepted until its coroutine ends or the world closes. While
    /// it is set, toggles and cleanup are refused.
    /// </summary>
    private bool resetting;
    internal static ServerSync ActiveServerSync => instance != null ? instance.serverSync : null;
    internal static GameUiLanguage ActiveUiLanguage => instance != null ? instance.uiLanguage : null;
    private bool RestrictionsActive => serverSync?.RestrictionsActive ?? false;

    private void Awake()
    {
        // Created before the try block so the catch can always call UnpatchSelf.
        harmony = new Harmony(Constants.PluginId);
        try
        {
            uiLanguage = new GameUiLanguage();
            worldObjects = AccessTools.FieldRefAccess<ZDOMan, Dictionary<ZDOID, ZDO>>("m_objectsByID");
            // The lambda reads the restriction state each time it is called, not once at
            // construction.
            hotkey = new SterilizationHotkey(() => RestrictionsActive, ToggleTarget);
            // Must run before the lines below, because the effects use effectsSetting and the
            // server sync uses the enabled and irreversible settings.
            BindSettings();
            uiLanguage.Changed += OnUiLanguageChanged;
            SterilizationEffects effects = new(effectsSetting, Logger);
            // The callbacks run in this order: rebuild the hotkey, clean up when the world closes,
            // handle a toggle request, handle a reset request, show a notice in the current
            // language, and play the change effects.
            serverSync = new ServerSync(
                enabledSetting,
                irreversibleSterilizationSetting,
                RefreshHotkey,
                OnWorldClosed,
                StartChange,
                StartReset,
                notice => notice.Show(uiLanguage.TextResources),
                effects.PlayIfEnabled);
            // Applies every HarmonyPatch class in the assembly, including the nested patches at
            // the end of this class.
            harmony.PatchAll(typeof(OffWithTheirNutsPlugin).Assembly);
            if (!GameUiLanguage.PatchLanguageSetup(harmony))
            {
                Logger.LogWarning("Valheim's language setup method was not found. Using the startup language.");
            }

            // Set only after every step has succeeded, so a failed start never becomes the active
            // instance.
            instance = this;
            Logger.LogInfo(Constants.PluginName + " " + Constants.PluginVersion + " loaded.");
        }
        catch (Exception exception)
        {
            // Removes any patches already applied and the language subscription, then logs the
            // failure. The instance field stays null.
            harmony.UnpatchSelf();
            ReleaseUiLanguage();
            Logger.LogError(Constants.PluginName + " was disabled during initialization. " + exception);
        }
    }

    private void ToggleTarget(Character target)
    {
        // No network means no world is running, so the hotkey does nothing.
        ZNet network = serverSync.CurrentNetwork;
        if (network == null)
        {
            return;
        }

        ZNetView view = target.GetComponent<ZNetView>();
        if (view == null || !view.IsValid() || !IsSterilizable(target.GetComponent<Tameable>()))
        {
            return;
        }

        // Keep the clicked target for the whole request. Resolving the crosshair again on the server can
        // choose different overlapping ZDO records, flipping one animal while writing the other.
        ZDO zdo = view.GetZDO();
        // Requests the opposite of the flag as seen on this machine. StartChange checks it again
        // against the server's copy.
        bool requestedState = !ZdoSterilityOperations.IsSterile(zdo);
        if (network.IsServer())
        {
            // The host applies the change directly and passes a null requester, which marks it as
            // local. Clients send the ID and state to the server instead.
            StartChange(null, zdo.m_uid, requestedState);
        }
        else
        {
            serverSync.RequestChange(zdo.m_uid, requestedState);
        }
    }

    /// <summary>
    /// Runs on the server for both local and remote requests. It answers each rejection with a
    /// notice, checking in this order: a pending change, an unavailable target, the state already
    /// matching, and a blocked restoration.
    /// </summary>
    private void StartChange(ZNetPeer requester, ZDOID id, bool requestedState)
    {
        if (!RestrictionsActive)
        {
            return;
        }

        // Also refuses while a reset runs, so a toggle cannot race the reset's bulk writes.
        if (resetting || individualChanges.Contains(id))
        {
            serverSync.Notify(requester, PlayerNoticeKind.ChangePending);
            return;
        }

        ZDO target = ZDOMan.instance?.GetZDO(id);
        if (target == null || !IsSterilityChangeAllowed(requester, target))
        {
            serverSync.Notify(requester, PlayerNoticeKind.TargetUnavailable);
            return;
        }

        if (ZdoSterilityOperations.IsSterile(target) == requestedState)
        {
            serverSync.Notify(requester, requestedState
                ? PlayerNoticeKind.AlreadySterile
                : PlayerNoticeKind.AlreadyFertile);
            return;
        }

        // Irreversible mode blocks only restoring fertility. Sterilizing still goes ahead.
        if (!requestedState && serverSync.IsIrreversibleSterilizationEnabled)
        {
            serverSync.Notify(requester, PlayerNoticeKind.FertilityRestorationBlocked);
            return;
        }

        // The ID is added before the coroutine starts, so a duplicate request that arrives in
        // between gets ChangePending.
        individualChanges.Add(id);
        StartCoroutine(ChangeAnimal(requester, id, requestedState));
    }

    private IEnumerator ChangeAnimal(ZNetPeer requester, ZDOID id, bool requestedState)
    {
        // Filled in by ApplyChanges while the coroutine waits on it.
        NetworkSterilityWrites.ChangeResult result = new NetworkSterilityWrites.ChangeResult();
        try
        {
            List<NetworkSterilityWrites.TargetWrite> targets = new List<NetworkSterilityWrites.TargetWrite>(1)
            {
                new NetworkSterilityWrites.TargetWrite(id)
            };
            yield return NetworkSterilityWrites.ApplyChanges(
                serverSync.CurrentNetwork,
                targets,
                requestedState,
                result);

            // With one target, Changed is 1 only when the write was confirmed. Any other count is
            // reported as unconfirmed and plays no effect.
            PlayerNoticeKind noticeKind = PlayerNoticeKind.ChangeUnconfirmed;
            if (result.Changed == 1)
            {
                noticeKind = requestedState
                    ? PlayerNoticeKind.Sterilized
                    : PlayerNoticeKind.FertileAgain;
                serverSync.PublishSterilityChangeEffect(id, requestedState);
            }

            serverSync.Notify(requester, noticeKind);
        }
        finally
        {
            // The finally block frees the ID even if the write throws.
            individualChanges.Remove(id);
        }
    }

    /// <summary>
    /// An animal qualifies when it is tamed, has a Procreation component and has no Growup
    /// component.
    /// </summary>
    private static bool IsSterilizable(Tameable tameable)
    {
        return tameable != null &&
            tameable.IsTamed() &&
            tameable.GetComponent<Procreation>() != null &&
            tameable.GetComponent<Growup>() == null;
    }

    /// <summary>
    /// A null requester means the host itself, which must be hovering over exactly the loaded
    /// object for this record. For a remote player, the check uses the player's record, the prefabs
    /// and the distance from the player to the target.
    /// </summary>
    private static bool IsSterilityChangeAllowed(ZNetPeer requester, ZDO target)
    {
        GameObject loadedTarget = ZNetScene.instance?.FindInstance(target.m_uid);
        if (requester == null)
        {
            Player local = Player.m_localPlayer;
            Character loadedLocalTarget = local != null ? local.GetHoverCreature() : null;
            return loadedLocalTarget != null &&
                loadedLocalTarget.gameObject == loadedTarget &&
                IsSterilizable(loadedTarget.GetComponent<Tameable>());
        }

        ZDO player = ServerSync.GetRequestingPlayer(requester);
        if (player == null)
        {
            return false;
        }

        ZNetScene scene = ZNetScene.instance;
        if (scene == null)
        {
            return false;
        }

        // The player prefab supplies the interaction distance, and the target's Character prefab
        // supplies its hover offset.
        GameObject playerPrefab = scene.GetPrefab(player.GetPrefab());
        Player playerComponent = playerPrefab != null ? playerPrefab.GetComponent<Player>() : null;
        if (playerComponent == null)
        {
            return false;
        }

        GameObject targetPrefab = scene.GetPrefab(target.GetPrefab());
        Character targetCharacter = targetPrefab != null ? targetPrefab.GetComponent<Character>() : null;
        if (targetCharacter == null)
        {
            return false;
        }

        // A loaded animal is checked through its live components. An unloaded record uses its
        // stored tamed flag and the components on its prefab.
        if (loadedTarget != null)
        {
            if (!IsSterilizable(loadedTarget.GetComponent<Tameable>()))
            {
                return false;
            }
        }
        else if (!target.GetBool(ZDOVars.s_tamed, false) ||
            targetPrefab.GetComponent<Tameable>() == null ||
            targetPrefab.GetComponent<Procreation>() == null ||
            targetPrefab.GetComponent<Growup>() != null)
        {
            return false;
        }

        // A negative hover offset adds nothing. For example, with a distance of 2 and an offset of
        // 0.5 the limit is 2.5, and the squared distance must be at most 6.25.
        float limit = playerComponent.m_maxInteractDistance +
            Mathf.Max(0f, targetCharacter.GetHoverOffset());
        Vector3 requestingPosition = player.GetPosition();
        CapsuleCollider loadedCollider = loadedTarget != null
            ? loadedTarget.GetComponent<CapsuleCollider>()
            : null;
        // For a loaded animal with an enabled collider, the distance is measured to the nearest
        // point on its capsule, so a large body counts from its surface.
        if (loadedCollider != null && loadedCollider.enabled)
        {
            return (requestingPosition - loadedCollider.ClosestPoint(requestingPosition)).sqrMagnitude <=
                limit * limit;
        }

        // Without a live collider, the distance is measured to the record's position, so the
        // prefab's radius times its larger horizontal scale is added. For example, a radius of 0.5
        // at scale (2, 1, 1.5) adds 1.0.
        CapsuleCollider prefabCollider = targetPrefab.GetComponent<CapsuleCollider>();
        if (prefabCollider != null)
        {
            Vector3 scale = targetPrefab.transform.localScale;
            limit += prefabCollider.radius *
                Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
        }

        return (requestingPosition - target.GetPosition()).sqrMagnitude <= limit * limit;
    }

    /// <summary>
    /// The attributes are filled and labelled before each Bind, because each ConfigDescription
    /// copies the description text and carries the attribute object for the Configuration Manager.
    /// </summary>
    private void BindSettings()
    {
        enabledAttributes.CustomDrawer = DrawEnabled;
        enabledAttributes.HideDefaultButton = true;
        enabledAttributes.Order = OrderEnableMod;
        shortcutAttributes.Order = OrderToggleSterilization;
        effectsAttributes.CustomDrawer = DrawEffects;
        effectsAttributes.Order = OrderSterilizationEffects;
        irreversibleSterilizationAttributes.CustomDrawer = DrawIrreversibleSterilization;
        irreversibleSterilizationAttributes.HideDefaultButton = true;
        irreversibleSterilizationAttributes.Order = OrderIrreversibleSterilization;
        resetAttributes.CustomDrawer = DrawReset;
        resetAttributes.HideDefaultButton = true;
        resetAttributes.Order = OrderResetRestrictions;
        cleanupAttributes.CustomDrawer = DrawCleanup;
        cleanupAttributes.HideDefaultButton = true;
        cleanupAttributes.Order = OrderRemoveModData;
        UpdateConfigLabels();

        enabledSetting = Config.Bind(
            KeySectionModActivation,
            KeyEnableMod,
            true,
            new ConfigDescription(enabledAttributes.Description, null, enabledAttributes));
        shortcutSetting = Config.Bind(
            KeySectionPersonalSettings,
            KeySterilizationShortcut,
            new KeyboardShortcut(KeyCode.U),
            new ConfigDescription(shortcutAttributes.Description, null, shortcutAttributes));
        effectsSetting = Config.Bind(
            KeySectionPersonalSettings,
            KeySterilizationEffects,
            true,
            new ConfigDescription(effectsAttributes.Description, null, effectsAttributes));
        irreversibleSterilizationSetting = Config.Bind(
            KeySectionWorldAdministration,
            KeyIrreversibleSterilization,
            false,
            new ConfigDescription(
                irreversibleSterilizationAttributes.Description,
                null,
                irreversibleSterilizationAttributes));
        // The returned entries are not kept. They exist so the Configuration Manager shows the
        // reset and cleanup buttons drawn by their custom drawers.
        Config.Bind(
            KeySectionWorldAdministration,
            KeyResetRestrictions,
            "",
            new ConfigDescription(resetAttributes.Description, null, resetAttributes));
        Config.Bind(
            KeySectionWorldAdministration,
            KeyRemoveModData,
            "",
            new ConfigDescription(cleanupAttributes.Description, null, cleanupAttributes));

        // A change to a world setting is passed to the server sync, and a change to the shortcut
        // rebuilds the hotkey.
        enabledSetting.SettingChanged += OnWorldSettingChanged;
        irreversibleSterilizationSetting.SettingChanged += OnWorldSettingChanged;
        shortcutSetting.SettingChanged += OnShortcutChanged;
    }

    /// <summary>
    /// Copies the category, name and description for every setting from the current language. It
    /// runs at binding and again on each language change.
    /// </summary>
    private void UpdateConfigLabels()
    {
        TextResources text = uiLanguage.TextResources;
        enabledAttributes.SetText(
            text.ModActivationCategory,
            text.EnabledName,
            text.EnabledDescription);
        shortcutAttributes.SetText(
            text.PersonalSettingsCategory,
            text.ShortcutName,
            text.ShortcutDescription);
        effectsAttributes.SetText(
            text.PersonalSettingsCategory,
            text.SterilizationEffectsName,
            text.SterilizationEffectsDescription);
        irreversibleSterilizationAttributes.SetText(
            text.AdministrationCategory,
            text.IrreversibleSterilizationName,
            text.IrreversibleSterilizationDescription);
        resetAttributes.SetText(
            text.AdministrationCategory,
            text.ResetName,
            text.ResetDescription);
        cleanupAttributes.SetText(
            text.AdministrationCategory,
            text.CleanupName,
            text.CleanupDescription);
    }

    /// <summary>
    /// Updates the labels and then, if a Configuration Manager window is open, asks it through
    /// reflection to rebuild its list so the new text appears. The search stops at the first
    /// matching plugin, and any reflection error is only logged.
    /// </summary>
    private void OnUiLanguageChanged()
    {
        UpdateConfigLabels();
        try
        {
            foreach (PluginInfo info in Chainloader.PluginInfos.Values)
            {
                BaseUnityPlugin plugin = info.Instance;
                if (plugin == null)
                {
                    continue;
                }

                Type manager = plugin.GetType();
                if (manager.FullName != "ConfigurationManager.ConfigurationManager")
                {
                    continue;
                }

                object displayingWindow = AccessTools.Property(manager, "DisplayingWindow")?.GetValue(plugin);
                if (displayingWindow is bool open && open)
                {
                    AccessTools.Method(manager, "BuildSettingList", Type.EmptyTypes)?.Invoke(plugin, null);
                }
                return;
            }
        }
        catch (Exception exception)
        {
            Logger.LogWarning("Could not refresh the open Configuration Manager window. " + exception.Message);
        }
    }

    private void DrawEnabled(ConfigEntryBase entry)
    {
        // Shows the world value from the server sync when it exists, otherwise the local config. A
        // click sends a request instead of writing the setting.
        bool current = serverSync?.Enabled ?? enabledSetting.Value;
        bool requested = DrawWorldToggle(current);
        if (requested != current)
        {
            serverSync.RequestEnabled(requested);
        }
    }

    private void DrawIrreversibleSterilization(ConfigEntryBase entry)
    {
        bool current = serverSync?.IsIrreversibleSterilizationEnabled ?? irreversibleSterilizationSetting.Value;
        bool requested = DrawWorldToggle(current);
        if (requested != current)
        {
            serverSync.RequestIrreversibleSterilization(requested);
        }
    }

    /// <summary>
    /// Disables the toggle unless this is the active instance and the sync allows world changes.
    /// GUI.enabled is shared IMGUI state, so it is restored in the finally block for later drawers.
    /// </summary>
    private bool DrawWorldToggle(bool current)
    {
        bool previousEnabled = GUI.enabled;
        try
        {
            GUI.enabled = previousEnabled && instance == this && serverSync.CanChangeWorldSettings;
            return DrawLocalizedToggle(current);
        }
        finally
        {
            GUI.enabled = previousEnabled;
        }
    }

    /// <summary>
    /// A personal setting, so the click is written straight to the config.
    /// </summary>
    private void DrawEffects(ConfigEntryBase entry)
    {
        bool current = effectsSetting.Value;
        bool requested = DrawLocalizedToggle(current);
        if (requested != current)
        {
            effectsSetting.Value = requested;
        }
    }

    private bool DrawLocalizedToggle(bool current)
    {
        TextResources text = uiLanguage.TextResources;
        return GUILayout.Toggle(current, current ? text.Enabled : text.Disabled);
    }

    private void DrawReset(ConfigEntryBase entry)
    {
        bool previousEnabled = GUI.enabled;
        try
        {
            // Same guard pattern as DrawWorldToggle, with the server sync deciding whether a reset
            // may be requested.
            GUI.enabled = previousEnabled && instance == this && serverSync.CanReset;
            if (GUILayout.Button(uiLanguage.TextResources.ResetButton))
            {
                serverSync.RequestReset();
            }
        }
        finally
        {
            GUI.enabled = previousEnabled;
        }
    }

    private void DrawCleanup(ConfigEntryBase entry)
    {
        bool previousEnabled = GUI.enabled;
        try
        {
            // Clickable only on a host that is in game with a local player. ClearWorldModData
            // rechecks this and more before acting.
            GUI.enabled = previousEnabled &&
                instance == this &&
                IsCleanupAvailable(serverSync.CurrentNetwork);
            if (GUILayout.Button(uiLanguage.TextResources.CleanupButton))
            {
                ClearWorldModData();
            }
        }
        finally
        {
            GUI.enabled = previousEnabled;
        }
    }

    private void OnWorldSettingChanged(object sender, EventArgs args)
    {
        serverSync?.RefreshWorldSettings();
    }

    /// <summary>
    /// The old binding is disposed before the new shortcut is registered.
    /// </summary>
    private void OnShortcutChanged(object sender, EventArgs args)
    {
        hotkey.Dispose();
        RefreshHotkey();
    }

    private void RefreshHotkey()
    {
        hotkey.Refresh(shortcutSetting.Value);
    }

    /// <summary>
    /// Only the active instance closes the world and clears the static instance. The null checks
    /// cover an Awake that failed before the settings were bound.
    /// </summary>
    private void OnDestroy()
    {
        if (instance == this)
        {
            serverSync.CloseWorld();
            instance = null;
        }

        if (shortcutSetting != null)
        {
            shortcutSetting.SettingChanged -= OnShortcutChanged;
        }

        if (enabledSetting != null)
        {
            enabledSetting.SettingChanged -= OnWorldSettingChanged;
        }

        if (irreversibleSterilizationSetting != null)
        {
            irreversibleSterilizationSetting.SettingChanged -= OnWorldSettingChanged;
        }

        ReleaseUiLanguage();
        harmony?.UnpatchSelf();
    }

    private void ReleaseUiLanguage()
    {
        if (uiLanguage != null)
        {
            uiLanguage.Changed -= OnUiLanguageChanged;
        }
    }

    /// <summary>
    /// Stops the running coroutines and clears both trackers of pending work, so nothing from the
    /// closed world stays marked as in progress.
    /// </summary>
    private void OnWorldClosed()
    {
        resetting = false;
        StopAllCoroutines();
        individualChanges.Clear();
        hotkey.Dispose();
    }

    private static bool IsCleanupAvailable(ZNet network)
    {
        return network != null &&
            network.IsServer() &&
            Player.m_localPlayer != null &&
            ZDOMan.instance != null;
    }

    /// <summary>
    /// Runs on the host only, with no peers connected and no toggle or reset pending. It strips the
    /// sterility fields from every record directly and marks each changed record's sector dirty.
    /// </summary>
    private void ClearWorldModData()
    {
        ZNet network = serverSync.CurrentNetwork;
        if (!IsCleanupAvailable(network))
        {
            return;
        }

        TextResources text = uiLanguage.TextResources;
        if (network.GetPeers().Count != 0)
        {
            ShowCleanupNotice(text.CleanupPlayersConnected);
            return;
        }

        if (resetting || individualChanges.Count != 0)
        {
            ShowCleanupNotice(text.ChangePending);
            return;
        }

        ZDOMan manager = ZDOMan.instance;
        int removed = 0;
        // Walks the full record dictionary, so unloaded animals are cleaned as well.
        foreach (ZDO zdo in worldObjects(manager).Values)
        {
            if (ZdoSterilityOperations.TryRemoveSterility(zdo))
            {
                manager.SetDirtySector(zdo);
                removed++;
            }
        }

        Logger.LogInfo("World cleanup removed " + removed + " sterility fields.");
        ShowCleanupNotice(text.CleanupCompleted);
    }

    private static void ShowCleanupNotice(string message)
    {
        MessageHud hud = MessageHud.instance;
        if (hud != null)
        {
            hud.ShowMessage(MessageHud.MessageType.Center, message);
        }
    }

    /// <summary>
    /// Requests from anyone who is not a world admin, or made while no ZDOMan exists, are dropped
    /// without a notice.
    /// </summary>
    private void StartReset(ZNetPeer requester)
    {
        if (!serverSync.IsWorldAdmin(requester) || ZDOMan.instance == null)
        {
            return;
        }

        if (resetting)
        {
            serverSync.Notify(requester, PlayerNoticeKind.ResetRunning);
            return;
        }

        // The flag is set before the coroutine starts, so a second request arriving in between
        // receives ResetRunning.
        resetting = true;
        Stopwatch duration = Stopwatch.StartNew();
        serverSync.Notify(requester, PlayerNoticeKind.ResetStarted);
        StartCoroutine(ResetAnimals(requester, duration));
    }

    /// <summary>
    /// Clears every sterile flag in the world and then reports the count, the time taken and the
    /// unconfirmed writes to the requester. The finally block releases the resetting flag however
    /// the coroutine ends.
    /// </summary>
    private IEnumerator ResetAnimals(ZNetPeer requester, Stopwatch duration)
    {
        try
        {
            yield return null;
            yield return null;

            // Do not clear a flag while toggle confirmation is still looking for the original
            // RPC sender, otherwise a queued change could recreate the old sterile state.
            while (individualChanges.Count > 0)
            {
                yield return null;
            }

            Stopwatch scan = Stopwatch.StartNew();
            List<NetworkSterilityWrites.TargetWrite> targets = new List<NetworkSterilityWrites.TargetWrite>();
            int scanned = 0;
            foreach (ZDO zdo in worldObjects(ZDOMan.instance).Values)
            {
                scanned++;
                // Hibernated animals and other unloaded ZDO records are included here; object scans
                // and enumerable copies miss those records. Each value is still only a reference,
                // and only sterile records enter the list.
                if (ZdoSterilityOperations.IsSterile(zdo))
                {
                    targets.Add(new NetworkSterilityWrites.TargetWrite(zdo.m_uid));
                }
            }
            scan.Stop();

            NetworkSterilityWrites.ChangeResult result = new NetworkSterilityWrites.ChangeResult();
            // Passing false asks for every listed record to be made fertile, using the same
            // confirmed write path as a single toggle.
            yield return NetworkSterilityWrites.ApplyChanges(
                serverSync.CurrentNetwork,
                targets,
                false,
                result);

            duration.Stop();
            serverSync.Notify(
                requester,
                new PlayerNotice(result.Changed, duration.Elapsed.TotalSeconds, result.Unconfirmed));
            Logger.LogInfo(string.Format(
                CultureInfo.InvariantCulture,
                "Sterility reset. Scanned {0} ZDO records in {1:F1} ms, cleared {2} flags, {3} records missing, {4} confirmation timeouts, {5:F1} ms total.",
                scanned,
                scan.Elapsed.TotalMilliseconds,
                result.Changed,
                result.Missing,
                result.TimedOut,
                duration.Elapsed.TotalMilliseconds));
        }
        finally
        {
            resetting = false;
        }
    }

    [HarmonyPatch(typeof(Tameable), "GetHoverText")]
    private static class HoverTextPatch
    {
        /// <summary>
        /// Harmony injects the Tameable's private m_nview field through the three-underscore
        /// parameter. The hover text is left untouched when restrictions are off, the text is empty
        /// or there is no view.
        /// </summary>
        private static void Postfix(Tameable __instance, ref string __result, ZNetView ___m_nview)
        {
            OffWithTheirNutsPlugin plugin = instance;
            if (plugin == null ||
                !plugin.RestrictionsActive ||
                string.IsNullOrEmpty(__result) ||
                ___m_nview == null)
            {
                return;
            }

            bool sterile = ZdoSterilityOperations.IsSterile(___m_nview.GetZDO());
            string shortcut = plugin.hotkey.ShortcutLabel;
            // The shortcut hint is offered only when a key is bound and the animal could be
            // toggled right now.
            bool hasAction = shortcut != null &&
                ___m_nview.IsValid() &&
                IsSterilizable(__instance);
            // A fertile animal with no available action keeps the game's text unchanged.
            if (!sterile && !hasAction)
            {
                return;
            }

            __result = plugin.animalHoverText.WithSterilityInfo(
                __result,
                plugin.uiLanguage.TextResources,
                sterile,
                plugin.serverSync.IsIrreversibleSterilizationEnabled,
                hasAction ? shortcut : null);
        }
    }

    [HarmonyPatch(typeof(Procreation), "Procreate")]
    private static class ProcreatePatch
    {
        /// <summary>
        /// Returning false skips the game's Procreate. Without a world the game runs normally, and
        /// until the settings arrive every call is skipped.
        /// </summary>
        private static bool Prefix(ZNetView ___m_nview)
        {
            ServerSync sync = instance?.serverSync;
            if (sync == null || !sync.HasWorld)
            {
                return true;
            }
            if (!sync.SettingsReady)
            {
                // Never process a client's authoritative AI update with inferred local settings.
                return false;
            }
            if (!sync.RestrictionsEnabled)
            {
                return true;
            }

            ZDO zdo = ___m_nview?.GetZDO();
            if (!ZdoSterilityOperations.IsSterile(zdo))
            {
                return true;
            }

            // SetTimer can recycle the object still held by Procreation. Keep the original instance.
            if (zdo.IsOwner())
            {
                // Only the owner writes the record, so the pregnancy is cleared once instead of by
                // every peer.
                ZdoSterilityOperations.ClearPregnancy(zdo);
            }
            return false;
        }
    }

    [HarmonyPatch(typeof(Procreation), "ReadyForProcreation")]
    private static class ReadyForProcreationPatch
    {
        /// <summary>
        /// Forces the result to false, skipping the game's method, while the settings are not ready
        /// or when restrictions are enabled and the animal is sterile. In every other case the
        /// game's method runs.
        /// </summary>
        private static bool Prefix(ref bool __result, ZNetView ___m_nview)
        {
            ServerSync sync = instance?.serverSync;
            if (sync == null || !sync.HasWorld)
            {
                return true;
            }
            if (sync.SettingsReady &&
                (!sync.RestrictionsEnabled || !ZdoSterilityOperations.IsSterile(___m_nview?.GetZDO())))
            {
                return true;
            }

            __result = false;
            return false;
        }
    }
}
