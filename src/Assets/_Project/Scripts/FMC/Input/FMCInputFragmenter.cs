/*
 * Splits one keypad entry into fragments. For each separator regex scoped to the given data
 * channel, every match becomes an FMCExtractionFragment. Each fragment carries the match text, the
 * regexes used, the channel, its screen reader and button, and the raw input. All fragments
 * gathered in the shared static list are published as one array through
 * OnFMCInputExtractionComplete, and then the list is cleared. FMCExtractionFragment is a plain
 * data carrier stamped with Time.time when it is built.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

public class FMCInputFragmenter
{
    /// <summary>
    /// Static and shared across calls; Fragment clears it at its end, so it holds fragments only
    /// while a call is running.
    /// </summary>
    public static List<FMCExtractionFragment> _fragments = new List<FMCExtractionFragment>();
    public static event Action<FMCExtractionFragment[]> OnFMCInputExtractionComplete;

    #region ACCESSOR
    /// <summary>
    /// Fragment order follows the separation table, then match order within each regex; e.g. if two
    /// table entries each match once, the published array holds two fragments, the first entry's
    /// first.
    /// </summary>
    public static void Fragment(string input, FmclrButton.FmcFunc _chl)
    {
        Debug.Log("LEVEL 1");
        FMCScreenUIElement reader = FMCScreenRenderer.GetUIReader(_chl); 

        // The same expected-input pattern is stored on every fragment from this call.
        string expectedInput = FMCRegex.GetRegularExpressionForString(input);

        List<MatchCollection> separatedElements = new List<MatchCollection>();  

        FMCRegexToFMCTypeTable[] separationTable = FMCRegex.GetScopedRegexSeparationTable(_chl);
        for (int i = 0; i <= separationTable.Length - 1; i++)
        {
            Debug.Log("LEVEL 2");
            MatchCollection separation = Regex.Matches(input, separationTable[i].regex);
            if (separation.Count == 0) continue; //does not belongs to this type, not of interest.
            else
            {
                Debug.Log("LEVEL 3");
                
                Debug.Log($"{DateTime.Now.ToString()} Fragmenting {input} using: {separationTable[i].regex}");

                for (int f = 0; f < separation.Count; f++)
                {
                    Debug.Log("LEVEL 4");
                    FMCExtractionFragment frg = new FMCExtractionFragment();

                    frg._fragmentString = separation[f].Value;
                    frg.separatorRegex = separationTable[i].regex;
                    frg.expectedInputRegex = expectedInput;
                    frg.dataChannel = _chl;
                    frg._reader = reader;
                    // The button and previous sub text are filled only when a screen reader exists
                    // for the channel; otherwise they keep their defaults.
                    if(reader != null)
                    {
                        frg.corresponingLRButton = reader.GetCorrespondingFMCLRButton();
                        frg.previousInput = FMCScreenRenderer.GetUIReader(_chl).GetSubText();
                    }
                    frg.insertedKeypad = input;
                    frg.presetSeparatorsTableElements = separationTable;


                    if(reader != null) Debug.Log($"{DateTime.Now.ToString()} FRAGMENT: {frg._fragmentString} \n From original-input: \n{frg.insertedKeypad} \n Extracted from: \n{expectedInput} \n Separated by: \n {frg.separatorRegex} :: {separationTable[i].dataType.ToString()} \n Channel: \n{$"{frg.dataChannel} \n Reader: \n"}{frg._reader.GetMainText()} \n LR Side: \n{frg.corresponingLRButton.fMclrSide.ToString()} \n FMC Page: \n{FMCController.Instance.GetCurrentPage().GetPageTitle()} \n Page CAT: \n{$"{FMCController.Instance.GetCurrentPage().GetFMCPageCategory()}"}");

                    _fragments.Add(frg);
                }
                
                separatedElements.Add(separation);
            }
        }

        // No event is raised when no separator matched. Subscribers get a copy, so clearing the
        // static list afterwards leaves their array intact.
        if (_fragments.Count > 0)
        {
            List<FMCExtractionFragment> list = new List<FMCExtractionFragment>();
            list.AddRange(_fragments);

            OnFMCInputExtractionComplete?.Invoke(list.ToArray());
        }

        _fragments.Clear();
    }
    #endregion
}

/// <summary>
/// Carries one regex match together with its source input and screen context; _time is taken from
/// Time.time at construction.
/// </summary>
public sealed class FMCExtractionFragment
{
    public FMCRegexToFMCTypeTable[] presetSeparatorsTableElements;
    public FmclrButton.FmcFunc dataChannel;

    public FMCInputProcessor.FMCDataType _fmcDataType;

    public float _time = 0f;

    public string _fragmentString = "";
    public string expectedInputRegex = "";
    public string separatorRegex = "";
    public string originalRegex = "";
    public string insertedKeypad = "";

    public FMCPage loadedFMCPage = null;
    public FMCScreenUIElement _reader = null;
    public FmclrButton corresponingLRButton = null;
    public string previousInput = "";

    public FMCExtractionFragment()
    {
        _time = Time.time;
    }
}
