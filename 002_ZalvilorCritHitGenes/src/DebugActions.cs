/*
 * Adds developer debug actions for checking this mod. One action logs the value the settings give
 * each gene. Another logs the offset actually stored in each gene definition, so comparing the two
 * shows whether applying worked. A third is a map tool: clicking a pawn logs its resolved
 * critical-hit stats and which table genes it carries. All output goes through MyLog.Message, so
 * nothing appears unless developer mode is on.
 */
using LudeonTK;
using RimWorld;
using System.Linq;
using Verse;
using Zalvilor.CritHitGenes.Core;

namespace Zalvilor.CritHitGenes
{
    public static class DebugActions
    {
        [Reloadable]
        [DebugAction("Zalvilor.CritHitGenes", "Dump mod state", actionType = DebugActionType.Action)]
        public static void DumpModState()
        {
            var settings = CritHitGenesMod.Settings;
            foreach (var spec in GeneOffsetTable.All)
            {
                float v = settings.GetOffset(spec);
                // Reports what GetOffset would write, not what the gene definition currently
                // holds.
                MyLog.Message($"[TEST](dump-mod-state) return => defName: {spec.DefName}, offset: {v:F4}");
            }
        }

        [Reloadable]
        [DebugAction("Zalvilor.CritHitGenes", "Dump gene stat offsets", actionType = DebugActionType.Action)]
        public static void DumpGeneStatOffsets()
        {
            foreach (var spec in GeneOffsetTable.All)
            {
                DumpOne(spec);
            }
        }

        [Reloadable]
        [DebugAction("Zalvilor.CritHitGenes", "Inspect crit genes on pawn", actionType = DebugActionType.ToolMapForPawns)]
        public static void InspectCritGenesOnPawn(Pawn p)
        {
            if (p == null) return;
            // Stats are looked up by name, and a missing stat shows as NaN instead of throwing.
            float dodge = ResolveStatValue(p, GeneOffsetTable.StatDodgeName);
            float chance = ResolveStatValue(p, GeneOffsetTable.StatChanceName);
            float damageFactor = ResolveStatValue(p, GeneOffsetTable.StatDamageFactorName);

            string genes = "(none)";
            if (p.genes != null)
            {
                // Lists only genes whose defName GeneOffsetTable.Find recognises. A pawn with no
                // genes tracker, or with none of these genes, reports "(none)".
                var hits = p.genes.GenesListForReading
                    .Where(g => g.def != null && GeneOffsetTable.Find(g.def.defName) != null)
                    .Select(g => g.def.defName)
                    .ToList();
                if (hits.Count > 0) genes = string.Join(",", hits);
            }

            // Chance and dodge print as percents (0.05 becomes 5.00%), while the damage factor
            // prints as a plain number.
            MyLog.Message($"[TEST](inspect-crit-genes) return => pawn: {p.LabelShort}, chance: {chance:P2}, dodge: {dodge:P2}, damageFactor: {damageFactor:F2}, critGenes: {genes}");
        }

        private static float ResolveStatValue(Pawn p, string statDefName)
        {
            var sd = DefDatabase<StatDef>.GetNamed(statDefName, false);
            return sd != null ? p.GetStatValue(sd) : float.NaN;
        }

        private static void DumpOne(GeneSpec spec)
        {
            var def = DefDatabase<GeneDef>.GetNamed(spec.DefName, false);
            if (def == null)
            {
                MyLog.Message($"[TEST](dump-gene-stat-offsets) return => defName: {spec.DefName}, result: NOT_FOUND");
                return;
            }
            float? v = null;
            if (def.statOffsets != null)
            {
                foreach (var m in def.statOffsets)
                {
                    // Matches the stat by defName and skips modifiers with no stat. It takes the
                    // first match, which is the same modifier ApplyOne updates.
                    if (m.stat != null && m.stat.defName == spec.StatDefName)
                    {
                        v = m.value;
                        break;
                    }
                }
            }
            // "(missing)" means the gene exists but has no modifier for this stat, which is
            // distinct from NOT_FOUND for an absent gene.
            string display = v.HasValue ? v.Value.ToString("F4") : "(missing)";
            MyLog.Message($"[TEST](dump-gene-stat-offsets) return => defName: {spec.DefName}, stat: {spec.StatDefName}, offset: {display}, biostatMet: {def.biostatMet}");
        }
    }
}
