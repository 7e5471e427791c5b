/*
 * Draws the settings window as a scrolling list. It shows sliders for the four chance genes, the
 * four dodge genes and the four damage genes, then a developer-mode checkbox, an apply button and
 * a reset button. The sliders write straight into the shared settings object through ref. The
 * apply and reset buttons push values into the gene definitions immediately by calling
 * Config.ApplyGeneStatOffsets. The scroll height is measured while drawing and reused on the next
 * frame.
 */
using Zalvilor.CritHitGenes.Core;
using UnityEngine;
using Verse;

namespace Zalvilor.CritHitGenes
{
    public static class CritHitGenesSettingsUI
    {
        private static Vector2 scrollPosition;
        /// <summary>
        /// Holds the content height measured on the previous frame. It starts at 0, so the very
        /// first frame has nothing to scroll.
        /// </summary>
        private static float scrollHeight;

        private const float ChanceStep = 0.01f;  // 1% per step
        private const float DodgeStep = 0.01f;
        private const float DamageStep = 0.1f;

        public static void Draw(Rect inRect)
        {
            var s = CritHitGenesMod.Settings;
            // The width leaves 16 px for the vertical scrollbar, and the height comes from last
            // frame's measurement.
            Rect outRect = new Rect(0f, 0f, inRect.width - 16f, scrollHeight);
            Widgets.BeginScrollView(inRect, ref scrollPosition, outRect);
            Rect viewRect = outRect;
            // The listing gets an effectively unbounded height so nothing is clipped; the real
            // height is read back at the end.
            viewRect.height = 99999f;

            var l = new Listing_Standard();
            l.Begin(viewRect);

            l.Label("Zalvilor_CritHitGenes_Settings_Section_Chance".Translate());
            // A range of 0 to 5 on a fraction means 0% to +500%. The minus genes use -5 to 0, so
            // each slider keeps its sign.
            DrawSliderSignedPercent(l, "Zalvilor_CritHitGenes_Settings_ChancePP_Label", ref s.chancePP, 0f, 5f, ChanceStep);
            DrawSliderSignedPercent(l, "Zalvilor_CritHitGenes_Settings_ChanceP_Label", ref s.chanceP, 0f, 5f, ChanceStep);
            DrawSliderSignedPercent(l, "Zalvilor_CritHitGenes_Settings_ChanceM_Label", ref s.chanceM, -5f, 0f, ChanceStep);
            DrawSliderSignedPercent(l, "Zalvilor_CritHitGenes_Settings_ChanceMM_Label", ref s.chanceMM, -5f, 0f, ChanceStep);

            l.GapLine();
            l.Label("Zalvilor_CritHitGenes_Settings_Section_Dodge".Translate());
            DrawSliderSignedPercent(l, "Zalvilor_CritHitGenes_Settings_DodgePP_Label", ref s.dodgePP, 0f, 5f, DodgeStep);
            DrawSliderSignedPercent(l, "Zalvilor_CritHitGenes_Settings_DodgeP_Label", ref s.dodgeP, 0f, 5f, DodgeStep);
            DrawSliderSignedPercent(l, "Zalvilor_CritHitGenes_Settings_DodgeM_Label", ref s.dodgeM, -5f, 0f, DodgeStep);
            DrawSliderSignedPercent(l, "Zalvilor_CritHitGenes_Settings_DodgeMM_Label", ref s.dodgeMM, -5f, 0f, DodgeStep);

            l.GapLine();
            l.Label("Zalvilor_CritHitGenes_Settings_Section_Damage".Translate());
            // Damage sliders span ±100 in steps of 0.1.
            DrawSliderSignedFloat(l, "Zalvilor_CritHitGenes_Settings_DamagePP_Label", ref s.damagePP, 0f, 100f, DamageStep);
            DrawSliderSignedFloat(l, "Zalvilor_CritHitGenes_Settings_DamageP_Label", ref s.damageP, 0f, 100f, DamageStep);
            DrawSliderSignedFloat(l, "Zalvilor_CritHitGenes_Settings_DamageM_Label", ref s.damageM, -100f, 0f, DamageStep);
            DrawSliderSignedFloat(l, "Zalvilor_CritHitGenes_Settings_DamageMM_Label", ref s.damageMM, -100f, 0f, DamageStep);

            l.GapLine();
            l.CheckboxLabeled("Zalvilor_CritHitGenes_Settings_DeveloperMode_Label".Translate(), ref s.developerMode, "Zalvilor_CritHitGenes_Settings_DeveloperMode_Tooltip".Translate());

            l.GapLine();
            // Applies the current values to the gene definitions at once. They reach disk only
            // when WriteSettings runs.
            if (l.ButtonText("Zalvilor_CritHitGenes_Settings_Apply_Label".Translate()))
            {
                Config.ApplyGeneStatOffsets();
            }
            if (l.ButtonText("Zalvilor_CritHitGenes_Settings_ResetButton_Label".Translate()))
            {
                // The reset runs only after confirmation, in a dialog flagged destructive. It then
                // re-applies so the genes match the restored defaults straight away.
                Find.WindowStack.Add(Dialog_MessageBox.CreateConfirmation(
                    "Zalvilor_CritHitGenes_Settings_ResetConfirm".Translate(),
                    delegate
                    {
                        CritHitGenesMod.Settings.ResetToDefaults();
                        Config.ApplyGeneStatOffsets();
                    },
                    true));
            }

            // Recorded before End; it sizes the scroll view on the next frame.
            scrollHeight = l.CurHeight;
            l.End();
            Widgets.EndScrollView();
        }

        private static void DrawSliderSignedPercent(Listing_Standard l, string key, ref float v, float min, float max, float roundTo)
        {
            // Only non-negative values get an explicit plus, because ToString already adds the
            // minus. For example, 0.05 shows as +5.0 and -0.03 as -3.0.
            string sign = v >= 0 ? "+" : "";
            l.Label(key.Translate(sign + (v * 100f).ToString("F1")));
            // The slider returns the value clamped to min and max and snapped to roundTo. Through
            // ref, this updates the settings field directly.
            v = Widgets.HorizontalSlider(l.GetRect(22f), v, min, max, middleAlignment: false, roundTo: roundTo);
            l.Gap(l.verticalSpacing);
        }

        private static void DrawSliderSignedFloat(Listing_Standard l, string key, ref float v, float min, float max, float roundTo)
        {
            string sign = v >= 0 ? "+" : "";
            // Shows the raw value, so 0.5 appears as +0.50 and -1 as -1.00.
            l.Label(key.Translate(sign + v.ToString("F2")));
            v = Widgets.HorizontalSlider(l.GetRect(22f), v, min, max, middleAlignment: false, roundTo: roundTo);
            l.Gap(l.verticalSpacing);
        }
    }
}
