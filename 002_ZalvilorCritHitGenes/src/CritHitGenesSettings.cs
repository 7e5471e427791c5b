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
        public float chancePP = GeneOffsetTable.DefaultChancePP;
        public float chanceP = GeneOffsetTable.DefaultChanceP;
        public float chanceM = GeneOffsetTable.DefaultChanceM;
        public float chanceMM = GeneOffsetTable.DefaultChanceMM;

        public float dodgePP = GeneOffsetTable.DefaultDodgePP;
        public float dodgeP = GeneOffsetTable.DefaultDodgeP;
        public float dodgeM = GeneOffsetTable.DefaultDodgeM;
        public float dodgeMM = GeneOffsetTable.DefaultDodgeMM;

        /// <summary>
        /// Damage values are plain numbers, not fractions; the settings screen shows them with two
        /// decimals.
        /// </summary>
        public float damagePP = GeneOffsetTable.DefaultDamagePP;
        public float damageP = GeneOffsetTable.DefaultDamageP;
        public float damageM = GeneOffsetTable.DefaultDamageM;
        public float damageMM = GeneOffsetTable.DefaultDamageMM;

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
            chancePP = GeneOffsetTable.DefaultChancePP; chanceP = GeneOffsetTable.DefaultChanceP; chanceM = GeneOffsetTable.DefaultChanceM; chanceMM = GeneOffsetTable.DefaultChanceMM;
            dodgePP = GeneOffsetTable.DefaultDodgePP; dodgeP = GeneOffsetTable.DefaultDodgeP; dodgeM = GeneOffsetTable.DefaultDodgeM; dodgeMM = GeneOffsetTable.DefaultDodgeMM;
            damagePP = GeneOffsetTable.DefaultDamagePP; damageP = GeneOffsetTable.DefaultDamageP; damageM = GeneOffsetTable.DefaultDamageM; damageMM = GeneOffsetTable.DefaultDamageMM;
            developerMode = DefaultDeveloperMode;
        }

        public override void ExposeData()
        {
            base.ExposeData();
            // The key strings are what the saved settings file holds. Renaming one drops its saved
            // value, and a key missing from the file loads the default given here.
            Scribe_Values.Look(ref chancePP, "chancePP", GeneOffsetTable.DefaultChancePP);
            Scribe_Values.Look(ref chanceP, "chanceP", GeneOffsetTable.DefaultChanceP);
            Scribe_Values.Look(ref chanceM, "chanceM", GeneOffsetTable.DefaultChanceM);
            Scribe_Values.Look(ref chanceMM, "chanceMM", GeneOffsetTable.DefaultChanceMM);
            Scribe_Values.Look(ref dodgePP, "dodgePP", GeneOffsetTable.DefaultDodgePP);
            Scribe_Values.Look(ref dodgeP, "dodgeP", GeneOffsetTable.DefaultDodgeP);
            Scribe_Values.Look(ref dodgeM, "dodgeM", GeneOffsetTable.DefaultDodgeM);
            Scribe_Values.Look(ref dodgeMM, "dodgeMM", GeneOffsetTable.DefaultDodgeMM);
            Scribe_Values.Look(ref damagePP, "damagePP", GeneOffsetTable.DefaultDamagePP);
            Scribe_Values.Look(ref damageP, "damageP", GeneOffsetTable.DefaultDamageP);
            Scribe_Values.Look(ref damageM, "damageM", GeneOffsetTable.DefaultDamageM);
            Scribe_Values.Look(ref damageMM, "damageMM", GeneOffsetTable.DefaultDamageMM);
            Scribe_Values.Look(ref developerMode, "developerMode", DefaultDeveloperMode);
        }
    }
}
