/*
 * Checks the shared static gene table through its All collection and its Find lookup by def name,
 * without creating any table instance. The tests cover the table's shape (count, three series of
 * four, step indices 0 to 3), naming rules, per-gene default values, the stat each series points
 * at, and how Find behaves on known, unknown, empty and null names.
 */
using System.Linq;
using Zalvilor.CritHitGenes.Core;
using Xunit;

namespace Zalvilor.CritHitGenes.Tests
{
    public class GeneOffsetTableTests
    {
        [Fact]
        public void All_contains_twelve_specs()
        {
            Assert.Equal(12, GeneOffsetTable.All.Count);
        }

        [Fact]
        public void All_groups_into_four_per_series()
        {
            // Together with the total of 12 checked above, four specs in each of these three
            // series (4 + 4 + 4 = 12) means no spec carries any other series key.
            Assert.Equal(4, GeneOffsetTable.All.Count(s => s.SeriesKey == "Dodge"));
            Assert.Equal(4, GeneOffsetTable.All.Count(s => s.SeriesKey == "Chance"));
            Assert.Equal(4, GeneOffsetTable.All.Count(s => s.SeriesKey == "DamageFactor"));
        }

        [Fact]
        public void Each_series_has_step_indices_0_through_3()
        {
            foreach (var series in new[] { "Dodge", "Chance", "DamageFactor" })
            {
                // Indices are sorted before comparison, so the order of specs inside All does not
                // matter, only that each series holds 0, 1, 2 and 3 once.
                var indices = GeneOffsetTable.All
                    .Where(s => s.SeriesKey == series)
                    .Select(s => s.StepIndex)
                    .OrderBy(i => i)
                    .ToArray();
                Assert.Equal(new[] { 0, 1, 2, 3 }, indices);
            }
        }

        [Fact]
        public void DefNames_are_unique_and_dotless()
        {
            var names = GeneOffsetTable.All.Select(s => s.DefName).ToList();
            // If two specs shared a name, Distinct would shrink the count (for example 12 names
            // with one repeat give 11), failing the check.
            Assert.Equal(names.Count, names.Distinct().Count());
            foreach (var n in names)
            {
                Assert.StartsWith("Zalvilor_CritHitGenes_", n);
                // The string is checked character by character, so any dot anywhere in the name
                // fails.
                Assert.DoesNotContain('.', n);
            }
        }

        [Fact]
        public void Dodge_defaults_match_spec()
        {
            // Values are compared to five decimal places, which absorbs float rounding such as
            // -0.05f not being exact in binary.
            Assert.Equal(-0.05f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_DodgeOffset_MinusMinus").DefaultValue, 5);
            Assert.Equal(-0.03f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_DodgeOffset_Minus").DefaultValue, 5);
            Assert.Equal( 0.03f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_DodgeOffset_Plus").DefaultValue, 5);
            Assert.Equal( 0.05f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_DodgeOffset_PlusPlus").DefaultValue, 5);
        }

        [Fact]
        public void Chance_defaults_match_spec()
        {
            Assert.Equal(-0.05f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_ChanceOffset_MinusMinus").DefaultValue, 5);
            Assert.Equal(-0.03f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_ChanceOffset_Minus").DefaultValue, 5);
            Assert.Equal( 0.03f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_ChanceOffset_Plus").DefaultValue, 5);
            Assert.Equal( 0.05f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_ChanceOffset_PlusPlus").DefaultValue, 5);
        }

        [Fact]
        public void Damage_defaults_match_spec()
        {
            // Damage steps are ten to twenty times wider than the dodge and chance steps: ±0.5 and
            // ±1.0 against ±0.03 and ±0.05.
            Assert.Equal(-1.0f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_DamageFactorOffset_MinusMinus").DefaultValue, 5);
            Assert.Equal(-0.5f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_DamageFactorOffset_Minus").DefaultValue, 5);
            Assert.Equal( 0.5f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_DamageFactorOffset_Plus").DefaultValue, 5);
            Assert.Equal( 1.0f, GeneOffsetTable.Find("Zalvilor_CritHitGenes_DamageFactorOffset_PlusPlus").DefaultValue, 5);
        }

        [Fact]
        public void Stat_def_names_are_correct_per_series()
        {
            foreach (var spec in GeneOffsetTable.All)
            {
                // A series key outside the three known ones throws, so the test fails on it
                // instead of comparing against a wrong expected name.
                var expected = spec.SeriesKey switch
                {
                    "Dodge"        => "Zalvilor_CriticalHitDodge",
                    "Chance"       => "Zalvilor_CriticalHitChance",
                    "DamageFactor" => "Zalvilor_CriticalHitDamageFactor",
                    _ => throw new System.Exception("unknown series: " + spec.SeriesKey)
                };
                Assert.Equal(expected, spec.StatDefName);
            }
        }

        [Fact]
        public void Find_returns_null_for_unknown_defName()
        {
            Assert.Null(GeneOffsetTable.Find("Beauty_Beautiful"));
            Assert.Null(GeneOffsetTable.Find(""));
            // The null-forgiving operator only silences the compiler; the test expects Find to
            // return null for a null name rather than throw.
            Assert.Null(GeneOffsetTable.Find(null!));
        }

        [Fact]
        public void Find_returns_matching_spec_for_known_defName()
        {
            var spec = GeneOffsetTable.Find("Zalvilor_CritHitGenes_ChanceOffset_Plus");
            Assert.NotNull(spec);
            Assert.Equal("Chance", spec!.SeriesKey);
            // The Plus gene sits at step 2 of its series.
            Assert.Equal(2, spec.StepIndex);
        }
    }
}
