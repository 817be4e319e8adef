/*
 * Turns the FMC screen's state into a text box 40 columns wide. The box has a status line for
 * brightness, canvas and INOP, then the title and page counter, six rows from the side readers,
 * and the keypad text. Print reads FMCScreenRenderer.Instance through its getters, and reads
 * private fields by name through SceneKit.Get. Plain strips tags, Lines splits a reader's text
 * into label and data, and Line lays out each row.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace SOLNETIA.Player
{
    /// <summary>Shows what the FMC screen shows, as a person would read it.</summary>
    public static class ScreenPrinter
    {
        const int Width = 40;

        public static string Print()
        {
            FMCScreenRenderer screen = FMCScreenRenderer.Instance;
            if (screen == null) return "";
            var sb = new StringBuilder();
            float brightness = screen.GetCanvasGroup().alpha;
            bool main = screen.GetFMCMainCanvas().enabled;
            bool inop = ((Component)Get(screen, "INOPRect")).gameObject.activeSelf;
            sb.AppendLine($"FMC  brightness {brightness.ToString("0.0", CultureInfo.InvariantCulture)}  {(main ? "main" : "splash")} canvas{(inop ? "  INOP" : "")}");
            sb.AppendLine("+" + new string('-', Width) + "+");
            // At zero brightness only "(dark)" shows, and a disabled main canvas shows the loading
            // text in place of the page.
            if (brightness <= 0) Line(sb, "", "(dark)");
            else if (!main) Line(sb, "", Plain(screen.GetFMCLoadingText().text).Trim());
            else
            {
                string title = Plain(screen.GetPageTitleText().text).Trim();
                Line(sb, "", title + (inop ? "  INOP" : ""), Plain(screen.GetPageCounterText().text).Trim());
                for (int row = 0; row < 6; row++)
                {
                    // Row r pairs reader r on the left with reader r + 6 on the right, and each
                    // reader gives a label line and a data line.
                    string[] left = Lines(Reader(screen, row)), right = Lines(Reader(screen, row + 6));
                    Line(sb, left[0], "", right[0]);
                    Line(sb, left[1], "", right[1]);
                }
                Line(sb, Plain(screen.GetKeypadText()), "", "");
            }
            sb.AppendLine("+" + new string('-', Width) + "+");
            return sb.ToString();
        }

        static TMP_Text Reader(FMCScreenRenderer screen, int i) =>
            (TMP_Text)Get(screen.GetButtonUIReader((FmclrButton.FmclrSide)i), "FMCReaderText");

        /// <summary>A row's label line and its data line (a title's "\n", literal or not, breaks it too).</summary>
        static string[] Lines(TMP_Text text)
        {
            string[] lines = Plain(text.text).Replace("\\n", "\n").Split('\n').Select(l => l.Trim()).ToArray();
            // Split always yields at least one element, so lines[0] exists. Later lines join with
            // spaces, so "A\nB\nC" gives "A" and "B C".
            return new[] { lines[0], string.Join(" ", lines.Skip(1)).Trim() };
        }

        /// <summary>Text without TextMeshPro's rich-text tags (lower-case tag names, so "&lt;RETURN" stays), a tab shown as a space.</summary>
        static string Plain(string text) => Regex.Replace(text ?? "", "</?[a-z]+(=[^<>]*)?>", "").Replace('\t', ' ');

        static void Line(StringBuilder sb, string left, string centre, string right = "")
        {
            char[] line = new string(' ', Width).ToCharArray();
            void Put(string s, int at) { for (int i = 0; i < s.Length && at + i < Width; i++) if (at + i >= 0) line[at + i] = s[i]; }
            // The centre goes in first so that left and right text overwrite it where they
            // overlap. A 4-character centre starts at (40 − 4) / 2 = 18, and a 4-character right
            // text starts at 40 − 1 − 4 = 35.
            Put(centre, (Width - centre.Length) / 2);
            Put(left, 1);
            Put(right, Width - 1 - right.Length);
            sb.AppendLine("|" + new string(line) + "|");
        }

        static object Get(object target, string field) => SceneKit.Get(target, field);
    }
}
