/*
 * Checks that every gene definition holds the value the settings give it. The check compares the
 * stored modifier against GetOffset for each table entry, logs a line per gene, and then logs an
 * overall OK or FAIL. Failures from missing defs are warnings, so they appear even with developer
 * mode off.
 */
using System;
using LudeonTK;
using RimWorld;
using Verse;
using Zalvilor.CritHitGenes.Core;

namespace Zalvilor.CritHitGenes
{
    public static class DebugTestActions
    {
        [Reloadable]
        [DebugAction("Zalvilor.CritHitGenes", "Test: verify all offsets applied", actionType = DebugActionType.Action)]
        public static void TestVerifyAllOffsetsApplied()
        {
            var settings = CritHitGenesMod.Settings;
            bool allOk = true;
            foreach (var spec in GeneOffsetTable.All)
            {
                // &= still calls AssertOffset for every spec, so each gene is logged even after an
                // earlier failure.
                allOk &= AssertOffset(spec, settings.GetOffset(spec));
            }
            MyLog.Message($"[TEST](verify-all-offsets) return => result: {(allOk ? "OK" : "FAIL")}");
        }

        private static bool AssertOffset(GeneSpec spec, float expected)
        {
            var def = DefDatabase<GeneDef>.GetNamed(spec.DefName, false);
            if (def == null)
            {
                MyLog.Warning($"[TEST](assert-offset) FAIL => defName: {spec.DefName}, reason: GeneDef not found");
                return false;
            }
            var stat = DefDatabase<StatDef>.GetNamed(spec.StatDefName, false);
            if (stat == null)
            {
                MyLog.Warning($"[TEST](assert-offset) FAIL => defName: {spec.DefName}, reason: StatDef {spec.StatDefName} not found");
                return false;
            }
            // An absent modifier counts as 0, so an expected 0 passes even when no modifier was
            // added.
            float actual = 0f;
            if (def.statOffsets != null)
            {
                var m = def.statOffsets.Find(x => x.stat == stat);
                if (m != null) actual = m.value;
            }
            // A small tolerance keeps the float comparison from failing on rounding noise.
            bool ok = Math.Abs(actual - expected) < 0.00001f;
            MyLog.Message($"[TEST](assert-offset) return => defName: {spec.DefName}, expected: {expected:F4}, actual: {actual:F4}, result: {(ok ? "OK" : "FAIL")}");
            return ok;
        }
    }
}
