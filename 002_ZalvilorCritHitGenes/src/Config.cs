/*
 * Writes each configured gene value into the stat offsets of its gene definition. For every entry
 * in GeneOffsetTable.All, it reads the value from the mod settings and then updates or adds the
 * matching modifier. It runs at startup, on save, and from the apply and reset buttons, so
 * repeated calls must leave the same result.
 */
using System.Collections.Generic;
using RimWorld;
using Verse;
using Zalvilor.CritHitGenes.Core;

namespace Zalvilor.CritHitGenes
{
    public static class Config
    {
        [Reloadable]
        public static void ApplyGeneStatOffsets()
        {
            var settings = CritHitGenesMod.Settings;
            foreach (var spec in GeneOffsetTable.All)
            {
                ApplyOne(spec, settings.GetOffset(spec));
            }
        }

        private static void ApplyOne(GeneSpec spec, float value)
        {
            var stat = DefDatabase<StatDef>.GetNamed(spec.StatDefName, false);
            // Lookups use the non-throwing GetNamed, so a missing def is skipped with a warning.
            // Warnings are logged even when developer mode is off.
            if (stat == null)
            {
                MyLog.Warning($"StatDef '{spec.StatDefName}' not found; Zalvilor.CritHit dependency may be missing. Gene offset for '{spec.DefName}' skipped.");
                return;
            }
            var def = DefDatabase<GeneDef>.GetNamed(spec.DefName, false);
            if (def == null)
            {
                MyLog.Warning($"GeneDef '{spec.DefName}' not found, statOffset override skipped.");
                return;
            }
            if (def.statOffsets == null) def.statOffsets = new List<StatModifier>();
            // Overwriting the first existing modifier for this stat, instead of always adding one,
            // keeps repeated calls from stacking duplicates.
            var existing = def.statOffsets.Find(m => m.stat == stat);
            if (existing != null) existing.value = value;
            else def.statOffsets.Add(new StatModifier { stat = stat, value = value });
        }
    }
}
