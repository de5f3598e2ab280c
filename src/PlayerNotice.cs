/*
 * Encodes a message for a player as a notice kind, plus count, duration and unconfirmed total for
 * reset results, so one peer can send it and the receiver show it in its own text. Write and
 * TryRead must agree on the byte layout; Format picks the matching string from TextResources and
 * Show puts it in the top-left message area.
 */
namespace OffWithTheirNuts;

using UnityEngine;

internal readonly struct PlayerNotice
{
    private readonly PlayerNoticeKind kind;
    private readonly int count;
    private readonly double seconds;
    private readonly int unconfirmed;

    internal PlayerNotice(PlayerNoticeKind kind)
    {
        this.kind = kind;
    }

    /// <summary>
    /// Only reset results carry numbers; the other constructor leaves them zero.
    /// </summary>
    internal PlayerNotice(int count, double seconds, int unconfirmed)
    {
        kind = PlayerNoticeKind.ResetResult;
        this.count = count;
        this.seconds = seconds;
        this.unconfirmed = unconfirmed;
    }

    internal void Write(ZPackage package)
    {
        package.Write((byte)kind);
        if (kind == PlayerNoticeKind.ResetResult)
        {
            package.Write(count);
            package.Write(seconds);
            package.Write(unconfirmed);
        }
    }

    /// <summary>
    /// remaining counts the bytes after the command byte, including this kind byte.
    /// </summary>
    internal static bool TryRead(ZPackage package, int remaining, out PlayerNotice notice)
    {
        notice = default;
        if (remaining < 1)
            return false;
        var kind = (PlayerNoticeKind)package.ReadByte();
        if (kind == PlayerNoticeKind.ResetResult)
        {
            // A reset result is exactly 1 kind byte + 4 + 8 + 4 = 17 bytes.
            if (remaining != 17)
                return false;
            var count = package.ReadInt();
            var seconds = package.ReadDouble();
            var unconfirmed = package.ReadInt();
            // Rejects negative counts and a seconds value that is negative, NaN or infinite.
            if (count < 0 || seconds < 0 || double.IsNaN(seconds) ||
                double.IsInfinity(seconds) || unconfirmed < 0)
            {
                return false;
            }
            notice = new PlayerNotice(count, seconds, unconfirmed);
            return true;
        }
        // Any other kind must be a defined enum value with nothing after it.
        if (remaining != 1 || !Enum.IsDefined(typeof(PlayerNoticeKind), kind))
            return false;
        notice = new PlayerNotice(kind);
        return true;
    }

    /// <summary>
    /// Returns null for a kind without text, and Show then displays nothing.
    /// </summary>
    internal string? Format(TextResources textResources)
    {
        return kind switch
        {
            PlayerNoticeKind.ChangePending => textResources.ChangePending,
            PlayerNoticeKind.TargetUnavailable => textResources.TargetUnavailable,
            PlayerNoticeKind.AlreadySterile => textResources.AlreadySterile,
            PlayerNoticeKind.AlreadyFertile => textResources.AlreadyFertile,
            PlayerNoticeKind.ChangeUnconfirmed => textResources.ChangeUnconfirmed,
            PlayerNoticeKind.Sterilized => textResources.Sterilized,
            PlayerNoticeKind.FertileAgain => textResources.FertileAgain,
            PlayerNoticeKind.FertilityRestorationBlocked =>
                textResources.FertilityRestorationBlocked,
            PlayerNoticeKind.ResetRunning => textResources.ResetRunning,
            PlayerNoticeKind.ResetStarted => textResources.ResetStarted,
            PlayerNoticeKind.ResetResult => TextMapper.GetFormattedResetResult(
                textResources,
                count,
                seconds,
                unconfirmed),
            _ => null,
        };
    }

    internal void Show(TextResources textResources)
    {
        var message = MessageHud.instance;
        // Without a HUD the notice is dropped.
        if (message == null)
            return;
        var text = Format(textResources);
        if (text != null)
            message.ShowMessage(MessageHud.MessageType.TopLeft, text);
    }
}
