/*
 * Holds the constants and enums shared by the mod's network control channel: the RPC name, limits
 * on batch and packet size, two timing values, the plural categories and the byte-sized kinds of
 * notice shown to players.
 */
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;

namespace OffWithTheirNuts
{
    internal static class NetworkConfig
    {
        internal const string RpcName = "brivenia.OffWithTheirNuts.control";
        internal const int MaxBatch = 128;
        internal const int TargetWireSize = 12;
        internal const int MaxPacketSize = 4096;
        internal const double ChangeTimeout = 8.0;
        internal const double ResendInterval = 0.65;
    }

    internal enum PluralForm
    {
        Zero,
        One,
        Two,
        Few,
        Many,
        Other,
    }

    internal enum PlayerNoticeKind : byte
    {
        /// <summary>
        /// Numbering starts at 1, so a zero byte matches no named notice kind.
        /// </summary>
        ChangePending = 1,
        TargetUnavailable = 2,
        AlreadySterile = 3,
        AlreadyFertile = 4,
        ChangeUnconfirmed = 5,
        Sterilized = 6,
        FertileAgain = 7,
        ResetRunning = 8,
        ResetStarted = 9,
        ResetResult = 10,
        FertilityRestorationBlocked = 11,
    }
}
