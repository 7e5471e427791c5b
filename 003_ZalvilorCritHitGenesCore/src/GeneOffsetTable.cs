/*
 * Holds a fixed catalog of twelve stat-offset entries, three stats by four steps, built from
 * compile-time constants into one read-only list. Each entry ties a def name to the stat it
 * shifts, its signed offset, its series key and its step, so a caller holding only a def name can
 * recover the rest. Lookup walks that list in order. The list and its entries are built once, when
 * the static class is first used, and this code never changes them afterwards.
 */
namespace Zalvilor.CritHitGenes.Core
{
    /// <summary>
    ///     Describes a single gene def in the catalog: one additive offset
    /// applied to one stat, identified by its series and its step within
    /// that series.
    /// </summary>
    public sealed class GeneSpec
    {
        /// <summary>Full def name in the XML catalog, e.g. "Zalvilor_CritHitGenes_ChanceOffset_MinusMinus".</summary>
        public string DefName;

        /// <summary>Which of the 3 stats this gene shifts, e.g. "Zalvilor_CriticalHitChance".</summary>
        public string StatDefName;

        /// <summary>
        ///     Signed magnitude of the offset in stat units (e.g. +0.03f = +3% to the
        /// stat). Minus genes carry a negative value, Plus genes a positive one.
        /// </summary>
        public float DefaultValue;

        /// <summary>
        ///     Series the gene belongs to: "Chance", "Dodge" or "DamageFactor".
        /// Each series holds the four MinusMinus/Minus/Plus/PlusPlus genes for one stat.
        /// </summary>
        public string SeriesKey;

        /// <summary>Position in this series' intensity ladder: 0 = MinusMinus, 1 = Minus, 2 = Plus, 3 = PlusPlus.</summary>
        public int StepIndex;
    }

    /// <summary>
    ///     Canonical tiered-offset catalog: 3 stats (Chance, Dodge, DamageFactor) x 4 gene intensities
    /// (MinusMinus, Minus, Plus, PlusPlus) = 12 genes total, each an additive shift.
    ///
    /// Magnitudes:
    ///   Chance       +-0.03f / +-0.05f
    ///   Dodge        +-0.03f / +-0.05f
    ///   DamageFactor +-0.5f  / +-1.0f
    /// </summary>
    public static class GeneOffsetTable
    {
        /// <summary>
        /// These stat names are what each entry's StatDefName holds. The four entries of a series
        /// share one name, so grouping by stat name gives the same three groups as grouping by
        /// SeriesKey.
        /// </summary>
        public const string StatChanceName     = "Zalvilor_CriticalHitChance";
        public const string StatDodgeName      = "Zalvilor_CriticalHitDodge";
        public const string StatDamageFactorName = "Zalvilor_CriticalHitDamageFactor";

        /// <summary>
        /// Each def name is used by exactly one entry in All, which is why Find yields a single
        /// match. A name repeated across entries would make Find return only the first one in list
        /// order.
        /// </summary>
        public const string DefNameChanceMM  = "Zalvilor_CritHitGenes_ChanceOffset_MinusMinus";
        public const string DefNameChanceM   = "Zalvilor_CritHitGenes_ChanceOffset_Minus";
        public const string DefNameChanceP   = "Zalvilor_CritHitGenes_ChanceOffset_Plus";
        public const string DefNameChancePP  = "Zalvilor_CritHitGenes_ChanceOffset_PlusPlus";
        public const string DefNameDodgeMM   = "Zalvilor_CritHitGenes_DodgeOffset_MinusMinus";
        public const string DefNameDodgeM    = "Zalvilor_CritHitGenes_DodgeOffset_Minus";
        public const string DefNameDodgeP    = "Zalvilor_CritHitGenes_DodgeOffset_Plus";
        public const string DefNameDodgePP   = "Zalvilor_CritHitGenes_DodgeOffset_PlusPlus";
        public const string DefNameDamageMM  = "Zalvilor_CritHitGenes_DamageFactorOffset_MinusMinus";
        public const string DefNameDamageM   = "Zalvilor_CritHitGenes_DamageFactorOffset_Minus";
        public const string DefNameDamageP   = "Zalvilor_CritHitGenes_DamageFactorOffset_Plus";
        public const string DefNameDamagePP  = "Zalvilor_CritHitGenes_DamageFactorOffset_PlusPlus";

        /// <summary>
        /// Within a series, the value rises with the step. For Chance, step 0 is -0.05, step 1 is
        /// -0.03, step 2 is +0.03 and step 3 is +0.05. The ladder is mirrored around zero, and no
        /// step holds zero.
        /// </summary>
        public const float DefaultChanceMM = -0.05f;
        public const float DefaultChanceM  = -0.03f;
        public const float DefaultChanceP  =  0.03f;
        public const float DefaultChancePP =  0.05f;

        public const float DefaultDodgeMM = -0.05f;
        public const float DefaultDodgeM  = -0.03f;
        public const float DefaultDodgeP  =  0.03f;
        public const float DefaultDodgePP =  0.05f;

        /// <summary>
        /// DamageFactor steps are far larger than the other two series. Plus adds 0.5 to the factor
        /// and PlusPlus adds 1.0, against 0.03 and 0.05 for Chance and Dodge.
        /// </summary>
        public const float DefaultDamageMM = -1.0f;
        public const float DefaultDamageM  = -0.5f;
        public const float DefaultDamageP  =  0.5f;
        public const float DefaultDamagePP =  1.0f;

        /// <summary>
        ///     Ordered (stat, intensity) catalog. Within each StatDefName group the
        /// entries run from PlusPlus down to MinusMinus.
        /// </summary>
        public static readonly System.Collections.Generic.IReadOnlyList<GeneSpec> All = new GeneSpec[]
        {
            new GeneSpec { DefName = DefNameChancePP, StatDefName = StatChanceName,     DefaultValue = DefaultChancePP, SeriesKey = SeriesChance,     StepIndex = 3 },
            new GeneSpec { DefName = DefNameChanceP,  StatDefName = StatChanceName,     DefaultValue = DefaultChanceP,  SeriesKey = SeriesChance,     StepIndex = 2 },
            new GeneSpec { DefName = DefNameChanceM,  StatDefName = StatChanceName,     DefaultValue = DefaultChanceM,  SeriesKey = SeriesChance,     StepIndex = 1 },
            new GeneSpec { DefName = DefNameChanceMM, StatDefName = StatChanceName,     DefaultValue = DefaultChanceMM, SeriesKey = SeriesChance,     StepIndex = 0 },
            new GeneSpec { DefName = DefNameDodgePP,  StatDefName = StatDodgeName,      DefaultValue = DefaultDodgePP,  SeriesKey = SeriesDodge,       StepIndex = 3 },
            new GeneSpec { DefName = DefNameDodgeP,   StatDefName = StatDodgeName,      DefaultValue = DefaultDodgeP,   SeriesKey = SeriesDodge,       StepIndex = 2 },
            new GeneSpec { DefName = DefNameDodgeM,   StatDefName = StatDodgeName,      DefaultValue = DefaultDodgeM,   SeriesKey = SeriesDodge,       StepIndex = 1 },
            new GeneSpec { DefName = DefNameDodgeMM,  StatDefName = StatDodgeName,      DefaultValue = DefaultDodgeMM,  SeriesKey = SeriesDodge,       StepIndex = 0 },
            new GeneSpec { DefName = DefNameDamagePP, StatDefName = StatDamageFactorName, DefaultValue = DefaultDamagePP, SeriesKey = SeriesDamage, StepIndex = 3 },
            new GeneSpec { DefName = DefNameDamageP,  StatDefName = StatDamageFactorName, DefaultValue = DefaultDamageP,  SeriesKey = SeriesDamage, StepIndex = 2 },
            new GeneSpec { DefName = DefNameDamageM,  StatDefName = StatDamageFactorName, DefaultValue = DefaultDamageM,  SeriesKey = SeriesDamage,  StepIndex = 1 },
            new GeneSpec { DefName = DefNameDamageMM, StatDefName = StatDamageFactorName, DefaultValue = DefaultDamageMM, SeriesKey = SeriesDamage,  StepIndex = 0 },
        };

        /// <summary>
        /// All refers to these names although they are declared below it. That works because const
        /// values are fixed at compile time. If they were static readonly fields instead, the
        /// textual order of static initializers would leave them null while All is built.
        /// </summary>
        public const string SeriesChance       = "Chance";
        public const string SeriesDodge        = "Dodge";
        public const string SeriesDamage       = "DamageFactor";

        /// <summary>
        /// Returns the catalog's own GeneSpec instance rather than a copy. Because GeneSpec fields
        /// are public and writable, a change a caller makes to the result shows up in All and in
        /// every later lookup.
        /// </summary>
        public static GeneSpec Find(string defName)
        {
            // A linear scan over twelve entries. The list runs PlusPlus to MinusMinus per stat, so
            // the Chance genes are found first and DamageFactor MinusMinus last.
            for (int i = 0; i < All.Count; i++)
            {
                // String equality here is ordinal and case-sensitive, so a name differing only in
                // case finds nothing. A null defName matches no entry, since every DefName is set.
                if (All[i].DefName == defName)
                    return All[i];
            }

            // Reached for an unknown, misspelled or null name, so callers must handle a null
            // result.
            return null;
        }
    }
}
