/*
 * The start: a console program that does the game's part and no more. It loads the dependency's
 * and the mod's defs and keyed strings through the stand-in host, builds CritHitGenesMod with the
 * mod's folder, runs the [StaticConstructorOnStartup] classes, then reads commands from stdin.
 * Run it from the repository's root; the settings folder is the first argument.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using LudeonTK;
using UnityEngine;
using Verse;

namespace Zalvilor.CritHitGenes.Example
{
    public static class Program
    {
        private const string Usage = "commands: settings | slide N VALUE | check LABEL | click LABEL | confirm | close | debug LABEL | pawn NAME GENE... | quit";

        public static CritHitGenesMod Mod { get; private set; }

        /// <summary>
        /// The repository root is the working directory, and the settings folder defaults to Config
        /// under it when no argument is given. Reading stops at end of input or at quit.
        /// </summary>
        public static void Main(string[] args)
        {
            Start(".", args.Length > 0 ? args[0] : "Config");
            Console.WriteLine(Usage);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // A bad number or a missing argument shows the usage and keeps the loop running;
                // any other exception ends the program.
                try { Execute(line); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine(Usage); }
            }
        }

        /// <summary>
        /// The dependency's folder is listed first so its stat defs exist when the loader resolves
        /// the stat names in the mod's gene offsets, which happens after both folders are read.
        /// </summary>
        public static void Start(string root, string settingsFolder)
        {
            var modFolder = Path.Combine(root, "002_ZalvilorCritHitGenes");
            var dependencyFolder = Path.Combine(root, "stubs", "Zalvilor.CritHit");
            DefLoader.LoadModFolders(dependencyFolder, modFolder);
            Translator.LoadModFolder(dependencyFolder);
            Translator.LoadModFolder(modFolder);
            // Must be set before the mod is built, because GetSettings builds the settings file
            // path from it.
            Verse.Mod.SettingsFolder = settingsFolder;
            Mod = new CritHitGenesMod(new ModContentPack(modFolder));
            // Runs last, after the mod and its loaded settings exist, as the game does after
            // loading.
            StaticConstructorOnStartupUtility.CallAll(typeof(CritHitGenesMod).Assembly);
        }

        public static void Execute(string line)
        {
            // Splits the line into the command and everything after the first space. An empty line
            // gives an empty command and falls through to the usage.
            var words = line.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                // settings only draws the window. It and the next three commands break out of the
                // switch to draw one frame with their queued input; every other command returns
                // without drawing.
                case "settings":
                    break;
                case "slide":
                    // Slider numbers count from 1 in the order the window draws them. The value is
                    // parsed with the invariant culture, so 0.5 reads the same on every machine.
                    var slide = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    ScriptedInput.sliders[int.Parse(slide[0])] = float.Parse(slide[1], CultureInfo.InvariantCulture);
                    break;
                case "check":
                case "click":
                    // check and click share one queue keyed by the exact label; a label not drawn
                    // in the next frame is dropped when that frame ends.
                    ScriptedInput.clicks.Add(rest);
                    break;
                case "confirm":
                    // Only the newest message box is accepted, and accepting removes it from the
                    // stack before its action runs.
                    var dialog = Find.WindowStack.Windows.OfType<Dialog_MessageBox>().LastOrDefault();
                    if (dialog != null) dialog.Accept();
                    else Console.WriteLine("no dialog is open");
                    return;
                case "close":
                    Mod.WriteSettings();
                    Console.WriteLine("settings window closed");
                    return;
                case "debug":
                    Invoke(FindDebugAction(a => a.name == rest), null);
                    return;
                case "pawn":
                    var names = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var pawn = new Pawn { label = names[0], genes = new Pawn_GeneTracker() };
                    // An unknown gene name makes GetNamed log an error and return null, which the
                    // filter then skips.
                    foreach (var gene in names.Skip(1).Select(n => DefDatabase<GeneDef>.GetNamed(n)).Where(d => d != null))
                        pawn.genes.AddGene(gene);
                    // The pawn tool is found by its action type, not by its name.
                    Invoke(FindDebugAction(a => a.actionType == DebugActionType.ToolMapForPawns), pawn);
                    return;
                default:
                    Console.WriteLine(Usage);
                    return;
            }
            Console.WriteLine($"== {Mod.SettingsCategory()} settings ==");
            // DrawFrame clears the queued input afterwards, so a slider value or click applies to
            // this one frame only.
            ScriptedInput.DrawFrame(() => Mod.DoSettingsWindowContents(new Rect(0f, 0f, 860f, 640f)));
        }

        private static MethodInfo FindDebugAction(Func<DebugActionAttribute, bool> match)
        {
            // Searches the static methods, public or not, of every type in the mod's assembly.
            // When several match, whichever reflection lists first wins.
            return typeof(CritHitGenesMod).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                .FirstOrDefault(m => m.GetCustomAttribute<DebugActionAttribute>() is DebugActionAttribute a && match(a));
        }

        private static void Invoke(MethodInfo action, Pawn pawn)
        {
            // Parameterless actions get no arguments; others get the pawn as their only argument,
            // which is null for debug commands.
            if (action == null) Console.WriteLine("no such debug action");
            else action.Invoke(null, action.GetParameters().Length == 0 ? null : new object[] { pawn });
        }
    }
}
