/*
 * Mod entry point. It loads the saved settings, applies this assembly's Harmony patches, routes
 * the settings window to the drawing code, and re-applies gene offsets whenever settings are
 * saved.
 */
using HarmonyLib;
using UnityEngine;
using Verse;

namespace Zalvilor.CritHitGenes
{
    public class CritHitGenesMod : Mod
    {
        public static CritHitGenesSettings Settings { get; private set; }

        public CritHitGenesMod(ModContentPack content) : base(content)
        {
            Settings = GetSettings<CritHitGenesSettings>();
            var harmony = new Harmony("zalvilor.crithitgenes");
            harmony.PatchAll();
            // Shown only if developer mode was saved as on, because MyLog reads the settings
            // loaded just above.
            MyLog.Message("[TEST](mod) called => phase: initialized");
        }

        public override string SettingsCategory() => "Zalvilor.CritHitGenes";

        public override void DoSettingsWindowContents(Rect inRect)
        {
            CritHitGenesSettingsUI.Draw(inRect);
        }

        public override void WriteSettings()
        {
            base.WriteSettings();
            // Runs after the base save so the gene definitions match the values that were just
            // written.
            Config.ApplyGeneStatOffsets();
        }
    }
}
