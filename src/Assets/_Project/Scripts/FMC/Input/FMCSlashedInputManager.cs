/*
 * Replaces one slash-separated field in the sub text of the reader on the pressed button's side.
 * The field is chosen by the regex for the target data type. The original string comes back
 * unchanged when no regex exists, the replacement doesn't fully match it, or no segment matches.
 * With one matching segment, that segment is replaced. With several, a keypad ending in '/' picks
 * the first match and anything else picks the second. The segments are then rejoined with '/'.
 */
using System.Collections.Generic;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_;
using UnityEngine;

public class FMCSlashedInputManager
{
    public static string FMCLRSwap(FmclrButton btn,FMCInputProcessor.FMCDataType target, string replacement, int atIndex = 0)
    {
        try
        {
            string keypad = FMCScreenRenderer.Instance.GetKeypadText();
            Debug.Log("(slashed) keypad = " + keypad);
            string original = "";
            // Appending to "" turns a null sub text into "". A missing reader throws, and the
            // outer catch logs and rethrows.
            original += FMCScreenRenderer.GetUIReader(btn.fMclrSide).GetSubText();
            Debug.Log("(slashed) original = " + original);

            string[] segments = FMCStringUtility.Separate(original, '/');
            Debug.Log("Attempting to swap " + replacement + " into " + original);

            string reg = FMCRegex.GetRegularExpressionForFMCData(target);
            
            if (reg == string.Empty) return original;
            // Anchored with ^ and $, so the whole string must match, not just part of it.
            bool regMatches = System.Text.RegularExpressions.Regex.IsMatch(replacement, "^" + reg + "$");

            if (regMatches)
            {
                List<int> swappables = new List<int>();
                for (int i = 0; i < segments.Length; i++)
                {
                    // Empty segments, from "//" or a leading or trailing slash, are never
                    // candidates.
                    if (segments[i] == string.Empty || segments[i] == "")
                    {
                        continue;
                    }
                    else if (System.Text.RegularExpressions.Regex.IsMatch(segments[i], "^" + reg + "$"))
                    {
                        swappables.Add(i);
                        Debug.Log("Found swappable: " + segments[i]);
                    }
                }
                Debug.Log("Keypad at swap time: " + keypad);
                if (swappables.Count == 0) return original; // No datapoints to swap to
                if (swappables.Count == 1)
                {
                    segments[swappables[0]] = replacement;
                }
                else
                {
                    // Keypad "300/" targets the first match and "300" the second. Only the first
                    // two matches can ever be chosen. An empty keypad makes this index -1; the
                    // outer catch logs and rethrows the error.
                    bool isFirst = keypad[keypad.Length - 1] == '/';
                    try
                    {
                        if (isFirst)
                        {
                            segments[swappables[0]] = replacement;
                        }
                        else
                        {
                            segments[swappables[1]] = replacement;
                        }
                    }
                    catch
                    {
                        FMCScreenRenderer.Instance.DisplayFormatErrorMessage();
                        // This can be called if there was only one arrival leg and nothing else. Throw a format error.
                        Debug.LogError("Attempted invalid LR swap command.");
                    }
                } 
            }
            else
            {
                // Invalid input.
                return original;
            }
            
            string res = "";
            // Rejoins with a slash after every segment but the last, keeping empty segments: if
            // both match, "250/280" with keypad "300/" gives "300/280".
            int separatorsLeft = segments.Length-1;
            for (int i = 0; i <= segments.Length-1; i++)
            {
                string separator = separatorsLeft > 0 ? "/" : "";
                res += segments[i] + separator;
                if (separatorsLeft > 0) separatorsLeft--;
            }

            Debug.Log("Swapped string is: "+res);
            return res;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            // Invalid input.
            throw;
        }
    }
}
