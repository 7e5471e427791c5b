/*
 * Stand-in for the game host's pawns and genes (the game is not here and is not rebuilt). A stat's
 * value on a pawn is the stat's base value plus the offsets its genes give that stat.
 */
using System.Collections.Generic;
using Verse;

namespace Verse
{
    public class Pawn
    {
        public string label;
        public Pawn_GeneTracker genes;

        public string LabelShort => label;
    }

    public class Pawn_GeneTracker
    {
        public List<Gene> GenesListForReading { get; } = new List<Gene>();

        public void AddGene(GeneDef def) => GenesListForReading.Add(new Gene { def = def });
    }

    public class Gene
    {
        public GeneDef def;
    }
}

namespace RimWorld
{
    public static class StatExtension
    {
        public static float GetStatValue(this Pawn pawn, StatDef stat)
        {
            float value = stat.defaultBaseValue;
            if (pawn.genes == null) return value;
            foreach (var gene in pawn.genes.GenesListForReading)
                foreach (var m in gene.def.statOffsets ?? new List<StatModifier>())
                    if (m.stat == stat) value += m.value;
            return value;
        }
    }
}
