/*
 * Stand-in for the game host's def database (the game is not here and is not rebuilt). Defs are
 * read from the Defs XML of a mod folder; a def named inside another def (a stat in statOffsets)
 * resolves to the very instance that DefDatabase holds, once every folder is loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using RimWorld;

namespace Verse
{
    public class Def
    {
        public string defName;
        public string label;
        public string description;
    }

    public class GeneDef : Def
    {
        public int biostatMet;
        public List<StatModifier> statOffsets;
    }

    public static class DefDatabase<T> where T : Def
    {
        private static readonly Dictionary<string, T> defs = new Dictionary<string, T>();

        /// <summary>
        /// Here a def with a name already held silently replaces it. The game's DefDatabase logs an
        /// error for a duplicate defName and renames the new def, keeping both.
        /// </summary>
        public static void Add(T def) => defs[def.defName] = def;

        public static void Remove(T def) => defs.Remove(def.defName);

        public static T GetNamed(string defName, bool errorOnFail = true)
        {
            if (defName != null && defs.TryGetValue(defName, out var def)) return def;
            if (errorOnFail) Log.Error($"Failed to find {typeof(T).Name} named {defName}.");
            return null;
        }
    }

    public static class DefLoader
    {
        /// <summary>Loads the Defs XML of each mod folder in order, then resolves cross-references.</summary>
        public static void LoadModFolders(params string[] modFolders)
        {
            var resolvers = new List<Action>();
            foreach (var folder in modFolders)
            {
                var defsDir = Path.Combine(folder, "Defs");
                if (!Directory.Exists(defsDir)) continue;
                foreach (var file in Directory.GetFiles(defsDir, "*.xml", SearchOption.AllDirectories))
                {
                    var doc = new XmlDocument();
                    doc.Load(file);
                    foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                        Register(e, resolvers);
                }
            }
            foreach (var resolve in resolvers) resolve();
        }

        private static void Register(XmlElement e, List<Action> resolvers)
        {
            var type = typeof(Def).Assembly.GetType("Verse." + e.Name) ?? typeof(Def).Assembly.GetType("RimWorld." + e.Name);
            if (type == null || !typeof(Def).IsAssignableFrom(type))
            {
                Log.Error($"Unknown def type {e.Name}.");
                return;
            }
            var def = (Def)Activator.CreateInstance(type);
            foreach (XmlElement field in e.ChildNodes.OfType<XmlElement>())
            {
                var info = type.GetField(field.Name);
                if (info == null)
                    Log.Error($"{type.Name} has no field {field.Name}.");
                else if (info.FieldType == typeof(List<StatModifier>))
                    info.SetValue(def, ReadStatModifiers(field, resolvers));
                else
                    info.SetValue(def, Convert.ChangeType(field.InnerText, info.FieldType, CultureInfo.InvariantCulture));
            }
            typeof(DefDatabase<>).MakeGenericType(type).GetMethod("Add").Invoke(null, new object[] { def });
        }

        private static List<StatModifier> ReadStatModifiers(XmlElement list, List<Action> resolvers)
        {
            var result = new List<StatModifier>();
            foreach (XmlElement item in list.ChildNodes.OfType<XmlElement>())
            {
                var modifier = new StatModifier { value = float.Parse(item.InnerText, CultureInfo.InvariantCulture) };
                var statName = item.Name;
                resolvers.Add(() => modifier.stat = DefDatabase<StatDef>.GetNamed(statName));
                result.Add(modifier);
            }
            return result;
        }
    }
}

namespace RimWorld
{
    public class StatDef : Verse.Def
    {
        public float defaultBaseValue;
    }

    public class StatModifier
    {
        public StatDef stat;
        public float value;
    }
}
