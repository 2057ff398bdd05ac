using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: makes the scene named on the command line (Logos when none), then reads one
    /// line of input at a time and runs its frames, following every scene load.
    /// </summary>
    public static class Host
    {
        static readonly string[] Buttons = { "ButtonA", "ButtonB", "ButtonX", "ButtonY", "Start", "Select", "LeftBumper", "RightBumper" };

        public static void Main(string[] args)
        {
            Open(args.Length > 0 ? args[0] : "Logos", Console.Out);
            string line;
            while (!Engine.Quit && (line = Console.In.ReadLine()) != null) Feed(line);
            if (!Engine.Quit) Engine.Line("end of input");
        }

        /// <summary>Starts a fresh run at the named scene, writing the console lines to log.</summary>
        public static void Open(string scene, TextWriter log)
        {
            Engine.Reset();
            Engine.Log = log;
            Scenes.Register();
            Engine.LoadScene(scene);
        }

        /// <summary>
        /// Runs one input line: a frame count, then the buttons, axes, keys and pointer events held
        /// through those frames. Stops early at Application.Quit.
        /// </summary>
        public static void Feed(string line)
        {
            string[] tokens = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length == 0 || tokens[0].StartsWith("#")) return;
            var held = new List<string>();
            var pointer = new List<(string, string)>();
            float horizontal = 0, vertical = 0;
            bool readable = int.TryParse(tokens[0], NumberStyles.None, CultureInfo.InvariantCulture, out int frames);
            for (int i = 1; i < tokens.Length && readable; i++)
            {
                string token = tokens[i];
                if (Array.IndexOf(Buttons, token) >= 0) held.Add(token);
                else if (token == "Horizontal=-1" || token == "Horizontal=1") horizontal = token.EndsWith("-1") ? -1 : 1;
                else if (token == "Vertical=-1" || token == "Vertical=1") vertical = token.EndsWith("-1") ? -1 : 1;
                else if (token.StartsWith("key:") && Enum.TryParse(token.Substring(4), out KeyCode key)) held.Add(key.ToString());
                else if (token.StartsWith("hover:") || token.StartsWith("click:")) pointer.Add((token.Substring(0, 5), token.Substring(6)));
                else readable = false;
            }
            if (!readable) { Engine.Line("cannot read: " + line); return; }
            for (int f = 0; f < frames && !Engine.Quit; f++)
            {
                if (f == 0) foreach ((string kind, string target) in pointer) Engine.Pointer(kind, target);
                Input.SetHeld(held, horizontal, vertical);
                Engine.Step();
            }
        }
    }
}
