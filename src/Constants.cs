/*
 * Shared identifiers, limits and the one-byte command codes used by the control messages.
 */
namespace OffWithTheirNuts;

internal static class Constants
{
    internal const string PluginId = "brivenia.OffWithTheirNuts";
    internal const string PluginName = "Off With Their Nuts!";
    internal const string PluginVersion = "1.0.0";
    /// <summary>
    /// Every control packet uses this one RPC name, and its first byte chooses the command.
    /// </summary>
    internal const string ControlRpc = PluginId + ".control";
    internal const int MaxControlPacketBytes = 4096;
}

internal enum NetworkCommand : byte
{
    AskSettings = 1,
    Settings = 2,
    SetEnabled = 3,
    Toggle = 4,
    ResetAll = 5,
    OwnerWrites = 6,
    LocalizedNotice = 7,
    SterilityChangeEffect = 8,
    SetIrreversibleSterilization = 9,
}
