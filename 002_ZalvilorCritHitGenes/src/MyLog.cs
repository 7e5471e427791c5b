/*
 * Prefixes every log line with the mod tag. Message is suppressed unless developer mode is on,
 * while warnings and errors always reach the log.
 */
using Verse;

namespace Zalvilor.CritHitGenes
{
    public static class MyLog
    {
        private const string Prefix = "[Zalvilor.CritHitGenes] ";

        private static bool DeveloperMode
        {
            // This is false while the settings are not yet loaded, so early messages are dropped
            // instead of throwing.
            get { return CritHitGenesMod.Settings != null && CritHitGenesMod.Settings.developerMode; }
        }

        public static void Message(string msg)
        {
            if (!DeveloperMode) return;
            Log.Message(Prefix + msg);
        }

        public static void Warning(string msg)
        {
            Log.Warning(Prefix + msg);
        }

        public static void WarningOnce(string msg, int hash)
        {
            // The hash is the once-only key: a later call with the same hash is not logged again.
            Log.WarningOnce(Prefix + msg, hash);
        }

        public static void Error(string msg)
        {
            Log.Error(Prefix + msg);
        }

        public static void ErrorOnce(string msg, int hash)
        {
            Log.ErrorOnce(Prefix + msg, hash);
        }
    }
}
