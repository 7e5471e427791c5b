/*
 * Runs the mod the way the example starts it (stand-in host, the mod's own Defs and keyed strings,
 * a saved settings file with developer mode on) and checks each job through the example's commands.
 * The host is started once per test run, as the game starts once; every test begins from the
 * default settings, applied to the gene defs, with developer mode on.
 */
using System;
using System.IO;
using System.Linq;
using RimWorld;
using Verse;
using Xunit;
using Zalvilor.CritHitGenes.Core;
using Zalvilor.CritHitGenes.Example;

namespace Zalvilor.CritHitGenes.Tests
{
    /// <summary>
    /// xUnit builds this once through IClassFixture and passes the same instance to each
    /// ModJobTests constructor. Everything captured here therefore reflects the start, before any
    /// test changed the settings.
    /// </summary>
    public class HostFixture
    {
        /// <summary>
        /// A new temporary folder for each run, named with a GUID, so a settings file left by an
        /// earlier run cannot leak into this start.
        /// </summary>
        public readonly string SettingsFolder = Path.Combine(Path.GetTempPath(), "crithitgenes-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string Root;
        public readonly string StartupLog;
        public readonly float StartupChancePP;

        public HostFixture()
        {
            // Walks up from the test binaries to the folder that holds the solution file, since
            // Program.Start expects that root with the mod and stubs folders under it. If no
            // parent has the file, GetDirectoryName ends at null and Path.Combine throws.
            Root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "ZalvilorCritHitGenes.sln"))) Root = Path.GetDirectoryName(Root);
            Directory.CreateDirectory(SettingsFolder);
            // The name follows the stub's Mod.GetSettings pattern, Mod_{folder}_{settings
            // type}.xml, so the mod reads this file while it is built; it must therefore exist
            // before Start. chancePP 0.2 differs from the default 0.05, which lets the startup
            // test see that the saved value reached the gene.
            File.WriteAllText(Path.Combine(SettingsFolder, "Mod_002_ZalvilorCritHitGenes_CritHitGenesSettings.xml"),
                "<ModSettings><chancePP>0.2</chancePP><developerMode>True</developerMode></ModSettings>");
            // Only this start's console output is kept; tests read it from here because the host
            // is never started again.
            StartupLog = ModJobTests.Capture(() => Program.Start(Root, SettingsFolder));
            // Read here and not in a test, because every ModJobTests constructor resets the
            // settings to defaults and reapplies them, which overwrites this value.
            StartupChancePP = ModJobTests.Gene(GeneOffsetTable.DefNameChancePP).statOffsets.Single().value;
        }
    }

    public class ModJobTests : IClassFixture<HostFixture>
    {
        private readonly HostFixture host;
        /// <summary>
        /// The mod's static settings object outlives each test instance, which is why the
        /// constructor resets it.
        /// </summary>
        private static CritHitGenesSettings Settings => CritHitGenesMod.Settings;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. Reapplying
        /// after the reset matters because an earlier test may have left other offsets on the
        /// shared gene defs.
        /// </summary>
        public ModJobTests(HostFixture host)
        {
            this.host = host;
            Settings.ResetToDefaults();
            Settings.developerMode = true;
            Config.ApplyGeneStatOffsets();
        }

        /// <summary>
        /// Console.Out is process-wide, so swapping it relies on xUnit running the tests of one
        /// class one after another. The finally puts the old writer back even when the action
        /// throws, so a failing test does not swallow later output.
        /// </summary>
        public static string Capture(Action action)
        {
            var before = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(before); }
            return output.ToString();
        }

        /// <summary>
        /// Commands run in order within one capture. Each settings, slide, check or click command
        /// also draws one frame of the settings window, so the returned text includes the rendered
        /// window.
        /// </summary>
        private static string Run(params string[] commands) => Capture(() => { foreach (var c in commands) Program.Execute(c); });

        public static GeneDef Gene(string defName) => DefDatabase<GeneDef>.GetNamed(defName);

        /// <summary>
        /// Single throws unless the gene has exactly one stat modifier, so every offset check also
        /// asserts that no duplicate was appended.
        /// </summary>
        private static float Offset(string defName) => Gene(defName).statOffsets.Single().value;

        [Fact]
        public void Startup_loads_saved_settings_and_applies_them_to_the_gene_defs()
        {
            Assert.Contains("[TEST](mod) called => phase: initialized", host.StartupLog);
            // 0.2 can only come from the saved file, so this shows the settings were loaded and
            // applied to the gene during Start.
            Assert.Equal(0.2f, host.StartupChancePP, 5);
        }

        [Fact]
        public void Settings_window_sliders_clamp_and_snap_and_apply_reaches_the_genes()
        {
            // Three separate frames. Slider 1 is set to 7 and is expected to clamp to 5. Slider 2
            // is set to 0.123 and is expected to snap to 0.12. The checkbox click flips developer
            // mode from the constructor's true to false.
            var window = Run("slide 1 7", "slide 2 0.123", "check Developer mode");
            Assert.Contains("Chance ++: +5.0%", window);
            Assert.Contains("Damage factor --: -1.00", window);
            Assert.Equal(5f, Settings.chancePP);
            Assert.Equal(0.12f, Settings.chanceP, 5);
            Assert.False(Settings.developerMode);
            // The gene still holds its default 0.05, because moving sliders changes only the
            // settings object until Apply is clicked.
            Assert.Equal(0.05f, Offset(GeneOffsetTable.DefNameChancePP), 5);

            Run("click Apply");
            Assert.Equal(5f, Offset(GeneOffsetTable.DefNameChancePP), 5);
            Assert.Equal(0.12f, Offset(GeneOffsetTable.DefNameChanceP), 5);
        }

        [Fact]
        public void Reset_waits_for_confirmation_then_restores_and_applies_defaults()
        {
            // Each command draws its own frame, so Apply acts on the 40 set for slider 9 in the
            // frame before. The reset click only opens a confirmation dialog, which is why
            // damagePP is still 40 afterwards.
            Run("slide 9 40", "click Apply", "click Reset to defaults");
            Assert.Equal(40f, Settings.damagePP);

            // confirm accepts the newest message box on the window stack and runs its confirmed
            // action.
            Run("confirm");
            var defaults = new CritHitGenesSettings();
            // Compares every public field against a new instance, so any public field the reset
            // misses fails here.
            foreach (var field in typeof(CritHitGenesSettings).GetFields())
                Assert.Equal(field.GetValue(defaults), field.GetValue(Settings));
            // 1 is the default damagePP offset. Seeing it on the gene shows that the confirmed
            // reset also reapplied the offsets, not only the fields.
            Assert.Equal(1f, Offset(GeneOffsetTable.DefNameDamagePP), 5);
        }

        [Fact]
        public void Closing_the_window_saves_and_applies_and_the_next_start_loads_the_values()
        {
            // close in Program only calls Mod.WriteSettings, so the new gene offset shows that the
            // mod's save path also applies the settings.
            Run("slide 8 -0.5", "close");
            Assert.Equal(-0.5f, Offset(GeneOffsetTable.DefNameDodgeMM), 5);

            // A second mod instance over the same folder reads the file just written, and the
            // static settings are expected to hold the loaded values. developerMode is true
            // because the constructor set it before the save.
            new CritHitGenesMod(new ModContentPack(Path.Combine(host.Root, "002_ZalvilorCritHitGenes")));
            Assert.Equal(-0.5f, Settings.dodgeMM, 5);
            Assert.True(Settings.developerMode);
        }

        [Fact]
        public void Dump_mod_state_logs_the_settings_values()
        {
            // Set directly without applying, so the dump is shown to read the settings object
            // rather than the gene defs.
            Settings.chanceMM = -0.4f;
            var log = Run("debug Dump mod state");
            // Twelve tagged lines, matching the twelve value fields listed in the GetOffset test;
            // the lines are counted by splitting the output on newlines.
            Assert.Equal(12, log.Split('\n').Count(l => l.Contains("[TEST](dump-mod-state)")));
            Assert.Contains($"defName: {GeneOffsetTable.DefNameChanceMM}, offset: -0.4000", log);
        }

        [Fact]
        public void Dump_gene_stat_offsets_logs_stored_values_missing_modifiers_and_missing_genes()
        {
            // One gene is removed from the database, and another keeps its def but loses its
            // modifier list. Together they cover the NOT_FOUND and (missing) cases of the dump.
            var missing = Gene(GeneOffsetTable.DefNameDodgeP);
            var empty = Gene(GeneOffsetTable.DefNameDamageM);
            DefDatabase<GeneDef>.Remove(missing);
            var kept = empty.statOffsets;
            empty.statOffsets = null;
            try
            {
                var log = Run("debug Dump gene stat offsets");
                // The default 0.05 is printed with four decimals, next to biostatMet -2 read from
                // the mod's gene XML.
                Assert.Contains($"defName: {GeneOffsetTable.DefNameChancePP}, stat: Zalvilor_CriticalHitChance, offset: 0.0500, biostatMet: -2", log);
                Assert.Contains($"defName: {GeneOffsetTable.DefNameDodgeP}, result: NOT_FOUND", log);
                Assert.Contains($"defName: {GeneOffsetTable.DefNameDamageM}, stat: Zalvilor_CriticalHitDamageFactor, offset: (missing)", log);
            }
            finally
            {
                // Restored in finally because DefDatabase and the gene defs are static and shared
                // with every later test; Add puts the same instance back under its defName.
                DefDatabase<GeneDef>.Add(missing);
                empty.statOffsets = kept;
            }
        }

        [Fact]
        public void Pawn_tool_logs_resolved_stats_and_the_table_genes_carried()
        {
            // Ann carries two table genes and Bob none. Program's pawn command silently drops
            // unknown gene names, so these must be real defNames for the test to mean anything.
            var log = Run($"pawn Ann {GeneOffsetTable.DefNameChancePP} {GeneOffsetTable.DefNameDamageM}", "pawn Bob");
            // Ann's chance is Bob's base 0.05 plus the default ChancePP offset 0.05, giving 0.1.
            // Her damage factor is the base 2.00 plus the DamageM offset, so 1.50 implies that
            // default is -0.5. P2 formats with the current culture, so the expected text depends
            // on it.
            Assert.Contains($"pawn: Ann, chance: {0.1f:P2}, dodge: {0f:P2}, damageFactor: 1.50, critGenes: {GeneOffsetTable.DefNameChancePP},{GeneOffsetTable.DefNameDamageM}", log);
            Assert.Contains("pawn: Bob, chance: " + $"{0.05f:P2}, dodge: {0f:P2}, damageFactor: 2.00, critGenes: (none)", log);
        }

        [Fact]
        public void Verify_reports_OK_when_applied_and_FAIL_for_a_stale_or_missing_gene()
        {
            // With the constructor's freshly applied defaults, every gene matches its setting.
            Assert.Contains("[TEST](verify-all-offsets) return => result: OK", Run("debug Test: verify all offsets applied"));

            // Changed without applying, so 0.3 is expected while the gene keeps 0.05. The ChanceM
            // gene is then removed to reach the not-found case, and a single FAIL turns the
            // overall result to FAIL.
            Settings.dodgePP = 0.3f;
            var gene = Gene(GeneOffsetTable.DefNameChanceM);
            DefDatabase<GeneDef>.Remove(gene);
            try
            {
                var log = Run("debug Test: verify all offsets applied");
                Assert.Contains($"defName: {GeneOffsetTable.DefNameDodgePP}, expected: 0.3000, actual: 0.0500, result: FAIL", log);
                Assert.Contains($"Warning: [Zalvilor.CritHitGenes] [TEST](assert-offset) FAIL => defName: {GeneOffsetTable.DefNameChanceM}, reason: GeneDef not found", log);
                Assert.Contains("[TEST](verify-all-offsets) return => result: FAIL", log);
            }
            finally { DefDatabase<GeneDef>.Add(gene); }
        }

        [Fact]
        public void Applying_twice_adds_a_missing_modifier_once_and_updates_in_place()
        {
            // The modifier list is removed first. Applying twice then shows that the first call
            // creates the modifier and the second updates it rather than appending another, which
            // Single below would reject.
            var gene = Gene(GeneOffsetTable.DefNameDodgeM);
            gene.statOffsets = null;
            Settings.dodgeM = -0.2f;
            Config.ApplyGeneStatOffsets();
            Config.ApplyGeneStatOffsets();
            var modifier = gene.statOffsets.Single();
            // The new modifier must point at the very StatDef instance held by DefDatabase,
            // because the stub's stat lookup compares StatDef references.
            Assert.Same(DefDatabase<StatDef>.GetNamed("Zalvilor_CriticalHitDodge"), modifier.stat);
            Assert.Equal(-0.2f, modifier.value, 5);
        }

        [Fact]
        public void Applying_skips_a_missing_stat_or_gene_with_a_warning_even_with_developer_mode_off()
        {
            // Developer mode is off to show that the skip warnings are not gated by it.
            Settings.developerMode = false;
            // All three are changed to 0.4: chanceP loses its stat, dodgeP loses its gene, and
            // dodgePP keeps both as the control case.
            Settings.chanceP = 0.4f;
            Settings.dodgeP = 0.4f;
            Settings.dodgePP = 0.4f;
            var stat = DefDatabase<StatDef>.GetNamed("Zalvilor_CriticalHitChance");
            var gene = Gene(GeneOffsetTable.DefNameDodgeP);
            // The removed StatDef stays referenced by the gene modifiers, so adding the same
            // instance back keeps those references matching for later tests.
            DefDatabase<StatDef>.Remove(stat);
            DefDatabase<GeneDef>.Remove(gene);
            string log;
            // Restored before the asserts, because Offset looks the genes up in DefDatabase.
            try { log = Capture(Config.ApplyGeneStatOffsets); }
            finally { DefDatabase<StatDef>.Add(stat); DefDatabase<GeneDef>.Add(gene); }
            Assert.Contains($"Warning: [Zalvilor.CritHitGenes] StatDef 'Zalvilor_CriticalHitChance' not found; Zalvilor.CritHit dependency may be missing. Gene offset for '{GeneOffsetTable.DefNameChanceP}' skipped.", log);
            Assert.Contains($"Warning: [Zalvilor.CritHitGenes] GeneDef '{GeneOffsetTable.DefNameDodgeP}' not found, statOffset override skipped.", log);
            // 0.03 is the untouched default on both skipped genes, while dodgePP reaching 0.4
            // shows that one missing def does not stop the rest of the table.
            Assert.Equal(0.03f, Offset(GeneOffsetTable.DefNameChanceP), 5);
            Assert.Equal(0.03f, Offset(GeneOffsetTable.DefNameDodgeP), 5);
            Assert.Equal(0.4f, Offset(GeneOffsetTable.DefNameDodgePP), 5);
        }

        [Fact]
        public void GetOffset_maps_each_gene_to_its_own_field_and_falls_back_for_others()
        {
            // A fresh settings object rather than the mod's static one, so nothing here leaks into
            // other tests.
            var settings = new CritHitGenesSettings();
            var fields = new[] { "chanceMM", "chanceM", "chanceP", "chancePP", "dodgeMM", "dodgeM", "dodgeP", "dodgePP", "damageMM", "damageM", "damageP", "damagePP" };
            var genes = new[] { GeneOffsetTable.DefNameChanceMM, GeneOffsetTable.DefNameChanceM, GeneOffsetTable.DefNameChanceP, GeneOffsetTable.DefNameChancePP,
                GeneOffsetTable.DefNameDodgeMM, GeneOffsetTable.DefNameDodgeM, GeneOffsetTable.DefNameDodgeP, GeneOffsetTable.DefNameDodgePP,
                GeneOffsetTable.DefNameDamageMM, GeneOffsetTable.DefNameDamageM, GeneOffsetTable.DefNameDamageP, GeneOffsetTable.DefNameDamagePP };
            // Each field gets a distinct value from 10 to 21 (chanceMM 10, damagePP 21), so a gene
            // mapped to the wrong field would read another field's number. The field and gene
            // arrays must stay in the same order.
            for (int i = 0; i < fields.Length; i++) typeof(CritHitGenesSettings).GetField(fields[i]).SetValue(settings, i + 10f);
            for (int i = 0; i < genes.Length; i++) Assert.Equal(i + 10f, settings.GetOffset(GeneOffsetTable.Find(genes[i])));
            // A spec not in the table falls back to its own DefaultValue, and null gives 0.
            Assert.Equal(0.7f, settings.GetOffset(new GeneSpec { DefName = "Other", DefaultValue = 0.7f }));
            Assert.Equal(0f, settings.GetOffset(null));
        }

        [Fact]
        public void Messages_show_only_with_developer_mode_on_while_warnings_always_show()
        {
            // With developer mode off, the captured output is only the warning: both the message
            // and the whole dump-mod-state output are suppressed. Trim drops the trailing newline.
            Settings.developerMode = false;
            var off = Capture(() => { MyLog.Message("m1"); MyLog.Warning("w1"); Program.Execute("debug Dump mod state"); });
            Assert.Equal("Warning: [Zalvilor.CritHitGenes] w1", off.Trim());
            Settings.developerMode = true;
            Assert.Equal("[Zalvilor.CritHitGenes] m2", Capture(() => MyLog.Message("m2")).Trim());
        }
    }
}
