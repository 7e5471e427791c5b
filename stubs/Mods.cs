/*
 * Stand-in for the game host's mod loading and settings (the game is not here and is not rebuilt).
 * Each mod's settings live in one XML file in Mod.SettingsFolder; Scribe_Values.Look writes a value
 * while saving and reads it back, or takes the default, while loading.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using UnityEngine;

namespace Verse
{
    public class ModContentPack
    {
        public readonly string RootDir;

        public ModContentPack(string rootDir)
        {
            RootDir = Path.GetFullPath(rootDir);
        }

        public string FolderName => Path.GetFileName(RootDir.TrimEnd(Path.DirectorySeparatorChar));
    }

    public abstract class Mod
    {
        /// <summary>Where the settings files are kept; the host sets it before building mods.</summary>
        public static string SettingsFolder = "Config";

        private ModSettings modSettings;

        public ModContentPack Content { get; }

        protected Mod(ModContentPack content)
        {
            Content = content;
        }

        public T GetSettings<T>() where T : ModSettings, new()
        {
            if (modSettings == null)
            {
                modSettings = new T { File = Path.Combine(SettingsFolder, $"Mod_{Content.FolderName}_{typeof(T).Name}.xml") };
                modSettings.Read();
            }
            return (T)modSettings;
        }

        public virtual string SettingsCategory() => "";

        public virtual void DoSettingsWindowContents(Rect inRect) { }

        public virtual void WriteSettings()
        {
            modSettings?.Write();
        }
    }

    public abstract class ModSettings
    {
        internal string File;

        public virtual void ExposeData() { }

        internal void Read()
        {
            if (!System.IO.File.Exists(File)) return;
            var doc = new XmlDocument();
            doc.Load(File);
            Scribe.Begin(Scribe.Mode.Loading, doc.DocumentElement);
            try { ExposeData(); } finally { Scribe.End(); }
        }

        public void Write()
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("ModSettings"));
            Scribe.Begin(Scribe.Mode.Saving, doc.DocumentElement);
            try { ExposeData(); } finally { Scribe.End(); }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(File)));
            doc.Save(File);
        }
    }

    internal static class Scribe
    {
        internal enum Mode { Inactive, Saving, Loading }

        internal static Mode mode;
        internal static XmlElement node;

        internal static void Begin(Mode m, XmlElement root) { mode = m; node = root; }

        internal static void End() { mode = Mode.Inactive; node = null; }
    }

    public static class Scribe_Values
    {
        /// <summary>
        /// This stub writes every value while saving, even one equal to defaultValue. RimWorld's
        /// Scribe_Values.Look skips such a value unless forceSave is set, so its files can lack
        /// those entries, which loading then fills from the default.
        /// </summary>
        public static void Look<T>(ref T value, string label, T defaultValue = default)
        {
            if (Scribe.mode == Scribe.Mode.Saving)
            {
                var e = Scribe.node.OwnerDocument.CreateElement(label);
                e.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
                Scribe.node.AppendChild(e);
            }
            else if (Scribe.mode == Scribe.Mode.Loading)
            {
                var e = Scribe.node[label];
                value = e == null ? defaultValue : (T)Convert.ChangeType(e.InnerText, typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class StaticConstructorOnStartupAttribute : Attribute
    {
    }

    public static class StaticConstructorOnStartupUtility
    {
        /// <summary>Runs the static constructor of each [StaticConstructorOnStartup] class, as the game does after loading.</summary>
        public static void CallAll(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
                if (type.IsDefined(typeof(StaticConstructorOnStartupAttribute), false))
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }
    }
}
