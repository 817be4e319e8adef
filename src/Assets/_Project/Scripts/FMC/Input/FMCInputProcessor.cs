using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

using UnityEngine;

/// <summary>
/// Processes the user's input data (strings).
/// </summary>
public class FMCInputProcessor : MonoBehaviour
{
    public static FMCInputProcessor Instance;

    #region FMCDataType Enum
    /// <summary>
    /// The grouping loop walks these by numeric value from 0 to numberOfUniqueDataTypes - 1, so
    /// order matters. Adding a member needs that count raised (12 covers None through SIDSTAR).
    /// </summary>
    public enum FMCDataType
    {
        None, //For error detection.

        Airport, //ICAOORIATAs
        Int,
        Frequency,
        Float,

        Runway,
        NavAid,
        Time4,
        AirlineID,

        THS,
        Flightlevel,
        SIDSTAR
    }
    #endregion
    /// <summary>
    /// Scratch buffers that are filled and cleared within one ProcessFMCInputFragments call.
    /// </summary>
    public List<FMCFragmentProcess> fMCProcessedInputs = new List<FMCFragmentProcess>();
    public List<FMCProcessedinputGroup> fMCProcessedinputGroups = new List<FMCProcessedinputGroup>();

    public static event Action<FMCFragmentProcess> OnFragmentHasBeenProcessed;
    public static event Action<FMCProcessedInformation> OnDataProcessComplete;

    //INPUT Processor Mechanics
    /// <summary>
    /// Processes input strings and validates whether the current input strings are correct (based on regular expression strings).
    /// The regular expressions for each string is defined on the FMCRegex script. Please defined any desired regular expressions there to work with input strings.
    /// </summary>
    //Process FMC Fragments..
    public virtual void ProcessFMCInputFragments(FMCExtractionFragment[] _frags) //Taking fragment instances of input..
    {
        //Start Process of deciphering and validating input strings..
        if (_frags == null || _frags.Length == 0) return;
        foreach (FMCExtractionFragment frag in _frags)
        {
            FMCDataType[] channelSeparators = FMCRegex.GetChannelSeparators(frag.dataChannel);
            // A fragment yields one entry per table element it matches, so a string that fits
            // several expected types lands in several groups.
            foreach (FMCRegexToFMCTypeTable element in frag.presetSeparatorsTableElements)
            {
                string expected = "^" + element.regex + "$";
                // Types not listed for the fragment's channel are never tried, even if their
                // pattern would match.
                if (!channelSeparators.Contains(element.dataType)) continue; //We do not check for vars that are not expected on this channel.

                bool isMatch = Regex.Match(frag._fragmentString, expected).Success;
                if (isMatch)
                {
                    FMCFragmentProcess fragProc = new FMCFragmentProcess();
                    fragProc._inputString = frag._fragmentString;
                    fragProc._fmcDataType = element.dataType;
                    fragProc._ProcessedFragment = frag;
                    fragProc._channel = frag.dataChannel;

                    // Empty strings never enter the list, even when the pattern accepts them.
                    if (fragProc._inputString != "")
                    {
                        Debug.Log($"{DateTime.Now.ToString()} processed: {fragProc._inputString} \n{$"As: {fragProc._fmcDataType} \n"}{$"In channel: {fragProc._channel}"}");
                        fMCProcessedInputs.Add(fragProc);
                        OnFragmentHasBeenProcessed?.Invoke(fragProc);
                    }
                }
            }
        }
        Debug.Log($"{DateTime.Now.ToString()} process finished.");

        //Process fragments into groups..

        for (int i = 0; i <= numberOfUniqueDataTypes - 1; i++) //i represents a fmctype enum index. Let the enum be an index to access the fmcdatatype enum.
        {
            // One group per data type in enum order, so groups follow enum value, not the order of
            // the input.
            FMCProcessedinputGroup group = new FMCProcessedinputGroup();

            foreach (FMCFragmentProcess processedFrg in fMCProcessedInputs)
            {
                if ((int)processedFrg._fmcDataType == i)
                {
                    group.processedInputs.Add(processedFrg);
                    Debug.Log($"Added group of type {processedFrg._fmcDataType} with string {processedFrg._inputString}.");
                }
            }

            bool check = true; //filler..
            // check stays true only when the group ends with no non-empty entries; such groups are
            // not added.
            for (int j = 0; j < group.processedInputs.Count; j++) //Cleanup
            {
                if (group.processedInputs[j]._inputString == "")
                {
                    group.processedInputs.Remove(group.processedInputs[j]);
                    group.processedInputs.TrimExcess();
                }
                else
                {
                    check = false;
                }
            }

            if (!check) //error detection
            {
                //Valid, Add!
                fMCProcessedinputGroups.Add(group);
                //Debug..
                string message = $"{DateTime.Now.ToString()} Processed input grouping: \n";
                message += $"Group FMC Type: {((FMCDataType)i).ToString()} \n";
                message += $"Channel: {group.processedInputs[0]._channel} \n";
                message += $"Words: \n";
                foreach (var v in group.processedInputs)
                {
                    message += v._ProcessedFragment._fragmentString + " \n";
                }
                Debug.Log(message);
            }
        }
        // ToArray copies the list, so the clears after the event do not empty the array listeners
        // received. The groups themselves are new on every call.
        FMCProcessedInformation info = new FMCProcessedInformation();
        info.fMCProcessedinputGroups = fMCProcessedinputGroups.ToArray();
        // _frags[0] is safe because empty input returned at the top.
        Debug.Log($"Created {fMCProcessedinputGroups.Count} groups for input on channel {_frags[0].dataChannel.ToString()}.");
        OnDataProcessComplete?.Invoke(info);
        fMCProcessedInputs.Clear();
        fMCProcessedinputGroups.Clear();
    }

    /// <summary>
    /// Must equal the number of FMCDataType members.
    /// </summary>
    private int numberOfUniqueDataTypes = 12;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        FMCInputFragmenter.OnFMCInputExtractionComplete += ProcessFMCInputFragments;
    }

    private void OnDestroy()
    {
        FMCInputFragmenter.OnFMCInputExtractionComplete -= ProcessFMCInputFragments;
    }
}

public sealed class FMCFragmentProcess
{
    public string _inputString = "";
    public FMCInputProcessor.FMCDataType _fmcDataType = FMCInputProcessor.FMCDataType.None;
    public FmclrButton.FmcFunc _channel = FmclrButton.FmcFunc.None;
    public FMCExtractionFragment _ProcessedFragment = null;
}

public sealed class FMCProcessedinputGroup
{
    public int Count
    {
        get
        {
            return processedInputs.Count;
        }
    }

    public List<FMCFragmentProcess> processedInputs = new List<FMCFragmentProcess>();

    private FMCInputProcessor.FMCDataType _fmcData = FMCInputProcessor.FMCDataType.None;

    public FMCInputProcessor.FMCDataType GetFMCData()
    {
        // Throws on an empty list. Groups built by the processor always hold at least one entry.
        if (processedInputs[0] != null) return processedInputs[0]._fmcDataType; else return _fmcData;
    }

    public string[] GetAllStringsFromAllFragments()
    {
        List<string> strings = new List<string>();
        foreach (FMCFragmentProcess proc in processedInputs)
        {
            strings.Add(proc._inputString);
        }
        return strings.ToArray();
    }
}

/// <summary>
/// The getters below index group 0 and input 0, so they throw for an info built when no fragment
/// matched.
/// </summary>
public sealed class FMCProcessedInformation
{
    public FMCProcessedinputGroup[] fMCProcessedinputGroups = new FMCProcessedinputGroup[]{ };

    public float _time = 0f;

    public FMCProcessedInformation()
    {
        _time = Time.time;
    }

    public FmclrButton.FmcFunc GetFMCChannel()
    {
        return fMCProcessedinputGroups[0].processedInputs[0]._channel;
    }

    public FMCScreenUIElement GetFMCReader()
    {
        return FMCScreenRenderer.GetUIReader(GetFMCChannel());
    }

    public FMCProcessedinputGroup GetGroupByDataType(FMCInputProcessor.FMCDataType _t)
    {
        //Selects the group of processed input with a fmctype corresponding to the type argument provided.
        foreach (FMCProcessedinputGroup grp in fMCProcessedinputGroups)
        {
            if (grp.GetFMCData() == _t) return grp;
        }

        // Null when no group has that type; the overload of GetImmediateString that takes a type
        // then throws.
        return null;
    }

    public string GetImmediateString()
    {
        //This func obtains the input at index _0 (front of the array) of the first FMCProcessedinputGroup (front of the array) that it has obtained
        FMCProcessedinputGroup group = fMCProcessedinputGroups[0];
        FMCFragmentProcess process = group.processedInputs[0];
        return process._inputString;
    }

    public string GetImmediateString(FMCInputProcessor.FMCDataType _t)
    {
        FMCProcessedinputGroup group = GetGroupByDataType(_t);

        return group.processedInputs[0]._inputString;
    }
    public string GetSubmittedKeypadString()
    {
        return fMCProcessedinputGroups[0].processedInputs[0]._ProcessedFragment.insertedKeypad;
    }
}
