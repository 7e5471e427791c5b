/*
 * Stand-in for the game host's log and debug-action attributes (the game is not here and is not
 * rebuilt). Log lines go to the console; the *Once calls log a given hash only the first time.
 */
using System;
using System.Collections.Generic;

namespace Verse
{
    public static class Log
    {
        private static readonly HashSet<int> usedHashes = new HashSet<int>();

        public static void Message(string text) => Console.WriteLine(text);

        public static void Warning(string text) => Console.WriteLine("Warning: " + text);

        public static void Error(string text) => Console.WriteLine("Error: " + text);

        public static void WarningOnce(string text, int key)
        {
            if (usedHashes.Add(key)) Warning(text);
        }

        public static void ErrorOnce(string text, int key)
        {
            if (usedHashes.Add(key)) Error(text);
        }
    }
}

namespace LudeonTK
{
    public enum DebugActionType { Action, ToolMap, ToolMapForPawns }

    [AttributeUsage(AttributeTargets.Method)]
    public class DebugActionAttribute : Attribute
    {
        public string category;
        public string name;
        public DebugActionType actionType;

        public DebugActionAttribute(string category = null, string name = null)
        {
            this.category = category;
            this.name = name;
        }
    }
}
