/*
 * Holds the saved value of each gene and the developer-mode flag, and persists them through
 * ExposeData. GetOffset maps a gene spec's defName to one of the twelve float fields. The settings
 * screen edits these fields by reference, and Config reads them back through GetOffset when it
 * writes the gene definitions.
 */
using Zalvilor.CritHitGenes.Core;
using Verse;

namespace Zalvilor.CritHitGenes
{
    public class CritHitGenesSettings : ModSettings
    {
        /// <summary>
        /// Chance and dodge values are fractions: 0.05 means +5%. The suffix decides which gene
        /// reads the field in GetOffset. For example, PP is read by the PlusPlus gene and MM by the
        /// MinusMinus gene.
        /// </summary>
        public float chancePP = 0.05f;
        public float chanceP = 0.03f;
        public float chanceM = -0.03f;
        public float chanceMM = -0.05f;

        public float dodgePP = 0.05f;
        public float dodgeP = 0.03f;
        public float dodgeM = -0.03f;
        public float dodgeMM = -0.05f;

        /// <summary>
        /// Damage values are plain numbers, not fractions; the settings screen shows them with two
        /// decimals.
        /// </summary>
        public float damagePP = 1f;
        public float damageP = 0.5f;
        public float damageM = -0.5f;
        public float damageMM = -1f;

        private const bool DefaultDeveloperMode = false;

        /// <summary>
        /// Gates MyLog.Message, so the debug and test output appears only while this is on.
        /// </summary>
        public bool developerMode = DefaultDeveloperMode;

        public float GetOffset(GeneSpec spec)
        {
            // A null spec yields 0 rather than throwing.
            if (spec == null) return 0f;
            switch (spec.DefName)
            {
                case GeneOffsetTable.DefNameChancePP: return chancePP;
                case GeneOffsetTable.DefNameChanceP: return chanceP;
                case GeneOffsetTable.DefNameChanceM: return chanceM;
                case GeneOffsetTable.DefNameChanceMM: return chanceMM;
                case GeneOffsetTable.DefNameDodgePP: return dodgePP;
                case GeneOffsetTable.DefNameDodgeP: return dodgeP;
                case GeneOffsetTable.DefNameDodgeM: return dodgeM;
                case GeneOffsetTable.DefNameDodgeMM: return dodgeMM;
                case GeneOffsetTable.DefNameDamagePP: return damagePP;
                case GeneOffsetTable.DefNameDamageP: return damageP;
                case GeneOffsetTable.DefNameDamageM: return damageM;
                case GeneOffsetTable.DefNameDamageMM: return damageMM;
                // A defName that is not listed here falls back to the spec's own default, so such
                // a gene cannot be changed from the settings screen.
                default: return spec.DefaultValue;
            }
        }

        /// <summary>
        /// These defaults must stay identical to the field initializers and the ExposeData
        /// defaults. Otherwise a reset and a fresh load give different values.
        /// </summary>
        public void ResetToDefaults()
        {
            chancePP = 0.05f; chanceP = 0.03f; chanceM = -0.03f; chanceMM = -0.05f;
            dodgePP = 0.05f; dodgeP = 0.03f; dodgeM = -0.03f; dodgeMM = -0.05f;
            damagePP = 1f; damageP = 0.5f; damageM = -0.5f; damageMM = -1f;
            developerMode = DefaultDeveloperMode;
        }

        public override void ExposeData()
        {
            base.ExposeData();
            // The key strings are what the saved settings file holds. Renaming one drops its saved
            // value, and a key missing from the file loads the default given here.
            Scribe_Values.Look(ref chancePP, "chancePP", 0.05f);
            Scribe_Values.Look(ref chanceP, "chanceP", 0.03f);
            Scribe_Values.Look(ref chanceM, "chanceM", -0.03f);
            Scribe_Values.Look(ref chanceMM, "chanceMM", -0.05f);
            Scribe_Values.Look(ref dodgePP, "dodgePP", 0.05f);
            Scribe_Values.Look(ref dodgeP, "dodgeP", 0.03f);
            Scribe_Values.Look(ref dodgeM, "dodgeM", -0.03f);
            Scribe_Values.Look(ref dodgeMM, "dodgeMM", -0.05f);
            Scribe_Values.Look(ref damagePP, "damagePP", 1f);
            Scribe_Values.Look(ref damageP, "damageP", 0.5f);
            Scribe_Values.Look(ref damageM, "damageM", -0.5f);
            Scribe_Values.Look(ref damageMM, "damageMM", -1f);
            Scribe_Values.Look(ref developerMode, "developerMode", DefaultDeveloperMode);
        }
    }
}
