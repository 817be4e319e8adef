/*
 * Runs the interactive console host: empties the log, starts the game paced in real time at its
 * first scene, and reads standard input on a background thread into a blocking queue. The main
 * loop steps one frame whenever no line is waiting, so game time keeps running between commands,
 * and otherwise runs the line. Run splits a line by its verb, dispatches to Game, Input or
 * Inspector, and returns text to print. After any command that may change the game, the FMC screen
 * is printed.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace SOLNETIA.Player
{
    /// <summary>
    /// dotnet run --project player: starts SOLNETIA at its first scene and reads commands, one a line, from standard input.
    /// The frames go on in real time between commands. The README lists the commands.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The log is emptied at each start so that `log` shows only this run.
            File.WriteAllText(Debug.LogPath, "");
            Console.WriteLine($"SOLNETIA player. Log: {Debug.LogPath}. Type 'help' for the commands.");
            Application.URLOpened += url => Console.WriteLine($"(opening {url} in the browser)");
            // With pacing on, Game.Frames sleeps out the rest of each 1/60 s frame, so idle
            // stepping runs at real speed.
            Game.Paced = true;
            Game.Start();

            var lines = new BlockingCollection<string>();
            // Console.ReadLine blocks, so reading happens off the main thread, which must keep
            // stepping frames; as a background thread it does not keep the process alive after
            // `quit`.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                // ReadLine gives null at end of input; completing the queue makes IsCompleted true
                // once it drains, which ends the main loop.
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!lines.IsCompleted)
            {
                // TryTake with no timeout returns at once; when nothing is queued one paced frame
                // runs before checking again.
                if (!lines.TryTake(out string line)) { Game.Frames(1); continue; }
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without an echo, so a piped
                // script can carry comments.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (line == "quit" || line == "exit") break;
                // Any failing command is reported as one error line and the loop goes on.
                try { Console.Write(Run(line)); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
                // show, log, help and list only read, so the screen is not reprinted after them;
                // `screen` returns nothing, and this printout is its output.
                if (!line.StartsWith("show") && !line.StartsWith("log") && !line.StartsWith("help") && !line.StartsWith("list"))
                    Console.Write(ScreenPrinter.Print());
            }
            return 0;
        }

        const string Help =
@"commands:
  press KEY [SECONDS]   press a key (held for SECONDS if given): W, S, G, M, F1, F2, UpArrow, Escape, A, Alpha1...
  down KEY | up KEY     hold a key down, let it go
  click NAME            move the mouse over the object drawn as NAME and click the left button
  rclick                click the right mouse button where the mouse is
  hover NAME | unhover  move the mouse over NAME (pointer enter), or away (pointer exit)
  mouse X Y             move the mouse to screen pixels X Y
  type NAME TEXT        type TEXT into the text field NAME (type NAME = TEXT when NAME has spaces)
  wait SECONDS          let game time run
  scene NAME            load a scene (Intro, Main)
  screen                print the FMC screen
  show NAME             print an object as an inspector shows it
  list [TEXT]           names of the objects in the scene (containing TEXT)
  log [N]               the last N lines of the log (default 20)
  quit
";

        public static string Run(string line)
        {
            // A NAME is the rest of the line (names have spaces); `type NAME = TEXT` when the name has spaces.
            string verb = line.Split(' ')[0].ToLowerInvariant();
            // Name verbs split once, so "click Engine Left View" gives ["click", "Engine Left
            // View"]. For "type FMC Scratchpad = ABC", line[5..] drops "type " and the split gives
            // ["type", "FMC Scratchpad", "ABC"]. Otherwise type splits into at most three words,
            // so the text keeps its spaces, and the other verbs into at most eight.
            string[] w = verb is "click" or "hover" or "show" or "scene" or "list" ? line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries)
                : verb == "type" && line.Contains(" = ") ? new[] { verb }.Concat(line[5..].Split(" = ", 2)).ToArray()
                : line.Split(' ', verb == "type" ? 3 : 8, StringSplitOptions.RemoveEmptyEntries);
            // A missing word throws an ArgumentException, which Main prints as an error line.
            string Arg(int i) => i < w.Length ? w[i] : throw new ArgumentException($"'{w[0]}' needs more words (see help)");
            GameObject Named(int i) => SceneKit.Find(Arg(i)) ?? throw new ArgumentException($"no object named '{Arg(i)}' (try: list)");
            // Invariant culture makes "0.5" parse the same in every locale; text that is not a
            // number throws and is reported as an error.
            float Num(int i) => float.Parse(Arg(i), CultureInfo.InvariantCulture);
            switch (w[0].ToLowerInvariant())
            {
                case "help": return Help;
                case "press": Game.Press(Key(Arg(1)), w.Length > 2 ? Num(2) : 0); return "";
                case "down": Input.Feed(Key(Arg(1)), true); Game.Frames(1); return "";
                case "up": Input.Feed(Key(Arg(1)), false); Game.Frames(1); return "";
                case "click": Game.Click(Named(1)); return "";
                // The right button is pressed wherever the mouse already is; no object is hovered
                // first.
                case "rclick": Game.Press(KeyCode.Mouse1); return "";
                case "hover": Game.Hover(Named(1)); return "";
                case "unhover": Game.Unhover(); return "";
                case "mouse": Game.MoveMouse(new Vector3(Num(1), Num(2), 0)); return "";
                case "type":
                    var field = Named(1).GetComponent<TMPro.TMP_Text>() ?? throw new ArgumentException($"'{w[1]}' is not a text field");
                    // With no TEXT given, the field is cleared.
                    field.text = w.Length > 2 ? w[2] : "";
                    Game.Frames(1);
                    return "";
                case "wait": Game.Wait(Num(1)); return "";
                case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(Arg(1)); Game.Frames(1); return "";
                case "screen": return "";
                case "show": return Inspector.Show(Named(1));
                case "list":
                    // For list, w[1] is the whole rest of the line; names are deduplicated,
                    // matched case-insensitively, and sorted.
                    return string.Join(Environment.NewLine, Engine.Objects.Select(g => g.name).Distinct()
                        .Where(n => w.Length < 2 || n.Contains(w[1], StringComparison.OrdinalIgnoreCase)).OrderBy(n => n)) + Environment.NewLine;
                case "log":
                    // N is parsed as a float and truncated, so "log 5.9" shows 5 lines; an N above
                    // the line count shows the whole log.
                    int n = w.Length > 1 ? (int)Num(1) : 20;
                    return string.Join(Environment.NewLine, File.ReadAllLines(Debug.LogPath).TakeLast(n)) + Environment.NewLine;
                default: throw new ArgumentException($"unknown command '{w[0]}' (see help)");
            }
        }

        static KeyCode Key(string name)
        {
            // A single digit names its number-row key, so "1" becomes Alpha1; the parse ignores
            // case, so "escape" matches Escape.
            if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
            return Enum.TryParse(name, true, out KeyCode k) ? k : throw new ArgumentException($"unknown key '{name}'");
        }
    }
}
