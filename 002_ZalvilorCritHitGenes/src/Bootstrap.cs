/*
 * Applies the configured gene stat offsets once, when the game starts up.
 */
using Verse;

namespace Zalvilor.CritHitGenes
{
    [StaticConstructorOnStartup]
    internal static class Bootstrap
    {
        static Bootstrap()
        {
            Config.ApplyGeneStatOffsets();
        }
    }
}
