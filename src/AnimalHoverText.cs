/*
 * Adds sterility details to an animal's hover text and caches the result between calls. The status
 * line and shortcut hint are rebuilt only when the resources, sterile flag, irreversible setting
 * or shortcut label change. The hover text is reformatted only when it differs from the last one
 * or those inputs changed, so repeated hovers with the same inputs return the cached string.
 */
using System;

namespace OffWithTheirNuts;

internal sealed class AnimalHoverText
{
    private string lastHoverText;
    private string lastFormattedHoverText;
    private TextResources lastTextResources;
    private bool lastIsSterile;
    private bool lastIsIrreversibleSterilizationEnabled;
    private string lastShortcutLabel;
    private string sterileStatusLine;
    private string shortcutLine;

    internal string WithSterilityInfo(
        string hoverText,
        TextResources textResources,
        bool isSterile,
        bool isIrreversibleSterilizationEnabled,
        string shortcutLabel)
    {
        if (!ReferenceEquals(lastTextResources, textResources) ||
            lastIsSterile != isSterile ||
            lastIsIrreversibleSterilizationEnabled != isIrreversibleSterilizationEnabled ||
            lastShortcutLabel != shortcutLabel)
        {
            lastTextResources = textResources;
            lastIsSterile = isSterile;
            lastIsIrreversibleSterilizationEnabled = isIrreversibleSterilizationEnabled;
            lastShortcutLabel = shortcutLabel;
            // Clearing this forces the reformat below even when the hover text is unchanged, since
            // the cached status and shortcut lines may now differ.
            lastHoverText = null;
            sterileStatusLine = isSterile
                ? "\n<color=#FFC6A8>" + textResources.SterileStatus + "</color>"
                : "";
            shortcutLine = FormatShortcutLine(
                textResources,
                isSterile,
                isIrreversibleSterilizationEnabled,
                shortcutLabel);
        }

        if (hoverText != lastHoverText)
        {
            string textWithStatus = isSterile ? WithSterileStatus(hoverText) : hoverText;
            lastFormattedHoverText = textWithStatus + shortcutLine;
            lastHoverText = hoverText;
        }

        return lastFormattedHoverText;
    }

    private string WithSterileStatus(string hoverText)
    {
        // The status goes before the first line that starts with "[", so "Boar\n[E] Pet" becomes
        // "Boar", then the status, then "\n[E] Pet". When there is no such line, the status is
        // appended.
        int firstActionLine = hoverText.IndexOf("\n[", StringComparison.Ordinal);
        return firstActionLine >= 0
            ? hoverText.Insert(firstActionLine, sterileStatusLine)
            : hoverText + sterileStatusLine;
    }

    private static string FormatShortcutLine(
        TextResources textResources,
        bool isSterile,
        bool isIrreversibleSterilizationEnabled,
        string shortcutLabel)
    {
        // Restoring fertility is not offered while irreversible sterilization is on, so a sterile
        // animal gets no hint in that case.
        if (shortcutLabel == null || (isSterile && isIrreversibleSterilizationEnabled))
        {
            return "";
        }

        string action = isSterile
            ? textResources.RestoreFertilityHint
            : isIrreversibleSterilizationEnabled
                ? textResources.IrreversibleSterilizationHint
                : textResources.SterilizeHint;

        return string.Concat("\n[<color=yellow><b>", shortcutLabel, "</b></color>] ", action);
    }
}
