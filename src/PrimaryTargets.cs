/*
 * Clears the primary alignment flag on every AbstractScopeTrackable that FindObjectsOfType
 * returns.
 */
using System.Linq;
using UnityEngine;

public static class PrimaryTargets
{
    public static void DisableAll()
    {
        var primaryTargets = Object.FindObjectsOfType<AbstractScopeTrackable>()
            .Where(t => t.PrimaryAlignmentTarget);
        foreach (var target in primaryTargets)
            target.PrimaryAlignmentTarget = false;
    }
}
