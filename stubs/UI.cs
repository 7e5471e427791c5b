/*
 * Stand-in for the game host's user interface (the game and Unity are not here and are not
 * rebuilt). Widgets print what they draw as text, and take the host's scripted input: a slider is
 * set by its drawn order, a checkbox or button is clicked by its label. Keyed strings are loaded
 * from a mod folder's Languages/English/Keyed XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }
    }

    public struct Vector2
    {
        public float x, y;
    }
}

namespace Verse
{
    public static class Translator
    {
        private static readonly Dictionary<string, string> keyed = new Dictionary<string, string>();

        public static void LoadModFolder(string modFolder)
        {
            var dir = Path.Combine(modFolder, "Languages", "English", "Keyed");
            if (!Directory.Exists(dir)) return;
            foreach (var file in Directory.GetFiles(dir, "*.xml"))
            {
                var doc = new XmlDocument();
                doc.Load(file);
                foreach (XmlNode e in doc.DocumentElement.ChildNodes)
                    if (e is XmlElement) keyed[e.Name] = e.InnerText;
            }
        }

        /// <summary>The keyed string with {0}, {1}... filled from args; an unknown key stays as it is.</summary>
        public static string Translate(this string key, params object[] args)
        {
            return keyed.TryGetValue(key, out var text) ? string.Format(text, args) : key;
        }
    }

    /// <summary>The host's input for the next frame drawn through DrawFrame.</summary>
    public static class ScriptedInput
    {
        public static readonly Dictionary<int, float> sliders = new Dictionary<int, float>();
        public static readonly HashSet<string> clicks = new HashSet<string>();
        internal static int slidersDrawn;

        public static void DrawFrame(Action draw)
        {
            slidersDrawn = 0;
            try { draw(); }
            finally { sliders.Clear(); clicks.Clear(); }
        }

        internal static bool Clicked(string label) => clicks.Remove(label);
    }

    public static class Widgets
    {
        /// <summary>
        /// Empty in this stub: nothing is clipped and scrollPosition never changes. RimWorld's
        /// version opens a Unity GUI scroll view over viewRect inside outRect and updates
        /// scrollPosition from input.
        /// </summary>
        public static void BeginScrollView(Rect outRect, ref Vector2 scrollPosition, Rect viewRect) { }

        public static void EndScrollView() { }

        public static float HorizontalSlider(Rect rect, float value, float min, float max, bool middleAlignment = false, float roundTo = -1f)
        {
            int n = ++ScriptedInput.slidersDrawn;
            if (ScriptedInput.sliders.TryGetValue(n, out var set)) value = set;
            if (roundTo > 0f) value = (float)(Math.Round((decimal)value / (decimal)roundTo) * (decimal)roundTo);
            value = Math.Clamp(value, min, max);
            Console.WriteLine($"  <slider {n}: {value:0.###} in {min} .. {max}>");
            return value;
        }
    }

    public class Listing_Standard
    {
        public float verticalSpacing = 2f;
        private Rect area;
        private float curY;

        public float CurHeight => curY;

        public void Begin(Rect rect) { area = rect; curY = 0f; }

        /// <summary>
        /// Empty here; RimWorld's Listing.End closes the GUI group that its Begin opens, a group
        /// this stub never opens.
        /// </summary>
        public void End() { }

        public Rect GetRect(float height)
        {
            var rect = new Rect(area.x, area.y + curY, area.width, height);
            curY += height;
            return rect;
        }

        public void Gap(float gap = 12f) => curY += gap;

        public void GapLine(float gap = 12f)
        {
            Console.WriteLine("  ----");
            Gap(gap);
        }

        public void Label(string text)
        {
            Console.WriteLine(text);
            GetRect(22f);
            Gap(verticalSpacing);
        }

        public void CheckboxLabeled(string label, ref bool checkOn, string tooltip = null)
        {
            if (ScriptedInput.Clicked(label)) checkOn = !checkOn;
            Console.WriteLine($"  [{(checkOn ? "x" : " ")}] {label} ({tooltip})");
            GetRect(22f);
            Gap(verticalSpacing);
        }

        public bool ButtonText(string label)
        {
            Console.WriteLine($"  [ {label} ]");
            GetRect(30f);
            Gap(verticalSpacing);
            return ScriptedInput.Clicked(label);
        }
    }

    public class Window
    {
    }

    public class WindowStack
    {
        public readonly List<Window> Windows = new List<Window>();

        public void Add(Window window)
        {
            Windows.Add(window);
            Console.WriteLine("Window opened: " + window);
        }

        public bool TryRemove(Window window) => Windows.Remove(window);
    }

    public static class Find
    {
        public static WindowStack WindowStack { get; } = new WindowStack();
    }

    public class Dialog_MessageBox : Window
    {
        public string text;
        public bool destructive;
        private Action confirmedAct;

        public static Dialog_MessageBox CreateConfirmation(string text, Action confirmedAct, bool destructive = false)
        {
            return new Dialog_MessageBox { text = text, confirmedAct = confirmedAct, destructive = destructive };
        }

        /// <summary>The player's confirm: closes the dialog and runs the confirmed action.</summary>
        public void Accept()
        {
            Find.WindowStack.TryRemove(this);
            confirmedAct?.Invoke();
        }

        public override string ToString() => $"{text} [Confirm] [Cancel]";
    }
}
