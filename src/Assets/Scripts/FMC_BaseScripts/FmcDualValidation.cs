/*
 * Keeps a small cache of keypad entries for one or two channels, and accepts each entry only if it
 * fully matches the regex for the data type expected at the current slot. Start subscribes
 * _OnInputProcess to FMCInputProcessor.OnDataProcessComplete; that handler keeps only input on the
 * awaited channel, stores it as the pending submission and calls _Verify. _Verify writes each
 * accepted string into awaitedInputs and advances awaitedInputIndex with wrap-around. Once the
 * last slot is filled, it passes the group to ConfirmInputToFlightplan, which only logs, and
 * empties the cache. A failed match restores the line's previous sub text, shows NOT IN DATABASE.
 * and clears the cache.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
///     This is a significant class that validates the input of a player to match one of 2 values.
///     It is designed for situations where the first input is optional or to permit two values of which all are valid.
///     One example is the takeoff thrust (TOT), which may be inputted 2/3*TOGA and 98, respectively.
///     This class will cache the first input and will wait for the second input.
///     After the second input has been received, it will confront both and if at least one match, it will let it pass,
///     otherwise it will clear the inputs, reset the cache, and forward a fault notice in the FMC screen.
/// </summary>
[Obsolete("This class is not used anymore in latest versions. Avoid Using.")]
public sealed class FmcDualValidation : MonoBehaviour, IFMCDataValidator
{
    public static FmcDualValidation Instance;

    [SerializeField] private AirportsDB _airportsDatabase;

    /// <summary>
    /// The dictionary is used as a history of past verifications, to avoid instantiating a new class for the history.
    /// </summary>
    [SerializeField] private Dictionary<FMCProcessedInformation, bool > lastSubmissionPendingProcessHistory = new Dictionary<FMCProcessedInformation, bool>();

    /// <summary>
    /// The submission currently being verified. ProcessPendingCompletion is true while it is set,
    /// and MarkVerificationProcessAsComplete clears it.
    /// </summary>
    [SerializeField] private FMCProcessedInformation lastSubmissionPendingProcess;

    /// <summary>
    /// One slot per expected input, sized to maxInputCount in Awake. Both null and "" count as
    /// empty throughout the class.
    /// </summary>
    [SerializeField] private string[] awaitedInputs = new string[0];

    [SerializeField] private int awaitedInputIndex = 0;

    /// <summary>
    /// The number of slots. With the default of 1, every index clamps or wraps to 0, so each valid
    /// entry fills the cache and is confirmed at once.
    /// </summary>
    [SerializeField] private int maxInputCount = 1;

    [SerializeField] private FmclrButton.FmcFunc[] channels = new FmclrButton.FmcFunc[2];

    [SerializeField]
    private FMCInputProcessor.FMCDataType[] validationFMCDataType = new FMCInputProcessor.FMCDataType[2];

    public FmclrButton.FmcFunc[] GetDataChannels()
    {
        return channels;
    }

    /// <summary>
    /// Returns the channel for the first empty slot, with the index clamped to both the channels
    /// array and maxInputCount. With maxInputCount 2 and slots {"X", ""} it returns channels[1].
    /// When no slot is empty it also returns channels[1].
    /// </summary>
    public FmclrButton.FmcFunc GetAwaitedDataChannel()
    {
        for (var i = 0; i < awaitedInputs.Length; i++)
            if (awaitedInputs[i] == null || awaitedInputs[i] == "")
            {
                var max = GetDataChannels().Length - 1;
                i = Mathf.Clamp(i, 0, max);
                i = Mathf.Clamp(i, 0, maxInputCount - 1);
                return GetDataChannels()[i];
            }

        return channels[1];
    }

    public FMCInputProcessor.FMCDataType[] GetValidationFMCDataTypes()
    {
        return validationFMCDataType;
    }

    /// <summary>
    /// Uses the same first-empty-slot rule as GetAwaitedDataChannel but without clamping, and falls
    /// back to the first type when all slots are filled.
    /// </summary>
    public FMCInputProcessor.FMCDataType GetAwaitedFMCDataType()
    {
        for (var i = 0; i <= awaitedInputs.Length - 1; i++)
            if (awaitedInputs[i] == null || awaitedInputs[i] == "")
                return validationFMCDataType[i];

        return validationFMCDataType[0];
    }

    /// <summary>
    /// Returns the content of the first empty slot, so the result is null or "" until every slot is
    /// filled, after which it is awaitedInputs[0].
    /// </summary>
    public string GetAwaitedInput()
    {
        for (var i = 0; i <= maxInputCount - 1; i++)
            if (awaitedInputs[i] == null || awaitedInputs[i] == "")
                return awaitedInputs[i];

        return awaitedInputs[0];
    }

    /// <summary>
    /// Index of the first empty slot, or 0 when all are filled. _Verify uses it to pick the regex
    /// for the current fragment.
    /// </summary>
    public int GetAwaitedInputIndex()
    {
        for (var i = 0; i <= maxInputCount - 1; i++)
            if (awaitedInputs[i] == null || awaitedInputs[i] == "")
                return i;

        return 0;
    }

    /// <summary>
    /// Takes the first FMCRegex table entry for the slot's data type and anchors it with ^ and $,
    /// so the whole string must match. Returns null when the table has no entry for that type.
    /// </summary>
    public string GetValidationRegularExpressions(int index)
    {
        index = Mathf.Clamp(index, 0, validationFMCDataType.Length - 1);
        foreach (var Reference in FMCRegex.GetRegexSeparationTable)
            if (Reference.dataType == validationFMCDataType[index])
                return "^" + Reference.regex + "$";

        return null;
    }

    /// <summary>
    /// A full cache is emptied first. The input then goes into the current slot or, if that slot is
    /// taken, into the next slot modulo maxInputCount. With two slots, index 0 and slot 0 filled,
    /// the input lands in slot 1.
    /// </summary>
    public void CacheInput(string input)
    {
        if (DualInputsFilled()) ResetDualInputsCache();

        if (string.IsNullOrEmpty(awaitedInputs[awaitedInputIndex]))
            awaitedInputs[awaitedInputIndex] = input;
        else
            awaitedInputs[(awaitedInputIndex + 1) % maxInputCount] = input;
    }

    private bool DualInputsFilled()
    {
        // Only the current slot and the last slot are checked, not every slot.
        return !string.IsNullOrEmpty(awaitedInputs[awaitedInputIndex]) && !string.IsNullOrEmpty(awaitedInputs[maxInputCount - 1]);
    }

    private void ResetDualInputsCache()
    {
        // With maxInputCount 1, both lines clear the same slot.
        awaitedInputs[awaitedInputIndex] = null;
        awaitedInputs[(awaitedInputIndex + 1) % maxInputCount] = null;
    }

    public FMCProcessedInformation GetLastSubmissionPendingProcess()
    {
        return lastSubmissionPendingProcess;
    }

    public bool ProcessPendingCompletion()
    {
        return lastSubmissionPendingProcess != null;
    }

    public void MarkVerificationProcessAsComplete(bool verificationResult)
    {
        // Dictionary.Add throws if the same processed info is recorded twice, or if the pending
        // submission is null. This call therefore has to follow a submission set by
        // _OnInputProcess.
        lastSubmissionPendingProcessHistory.Add(lastSubmissionPendingProcess, verificationResult);
        lastSubmissionPendingProcess = null;
    }

    public void Awake()
    {
        // Awake sets the static Instance and builds the slot array before Start subscribes, so the
        // cache is sized by the time input arrives.
        Instance = this;
        awaitedInputs = new string[maxInputCount];
        for (var i = 0; i < maxInputCount; i++) awaitedInputs[i] = "";
    }

    private void Start()
    {
        awaitedInputIndex = 0;
        _airportsDatabase = AirportsDB.Instance;
        FMCInputProcessor.OnDataProcessComplete += _OnInputProcess;
    }

    private void OnDestroy()
    {
        FMCInputProcessor.OnDataProcessComplete -= _OnInputProcess;
    }

    public void _OnInputProcess(FMCProcessedInformation _processedInput)
    {
        // Input for any other channel is ignored and does not replace the pending submission.
        if (_processedInput.fMCProcessedinputGroups[0].processedInputs[0]._channel != GetAwaitedDataChannel()) return;

        lastSubmissionPendingProcess = _processedInput;
        _Verify(GetAwaitedDataChannel());
    }

    public void _Verify(FmclrButton.FmcFunc awaitedChannel)
    {
        Debug.Log(DateTime.Now +
                  " -- Dual validator Start --");

        Debug.Log(
            $"{DateTime.Now} -- Dual validator Awaited Channel: {awaitedChannel} --");

        Debug.Log(DateTime.Now +
                  " -- Dual validator Awaited Data Type: " + GetAwaitedFMCDataType() + " --");
        // Repeats the channel check against the argument, because _Verify is public and can be
        // called with any channel.
        if (lastSubmissionPendingProcess.fMCProcessedinputGroups[0].processedInputs[0]
            ._channel != awaitedChannel) return;

        foreach (var InfoPiece in lastSubmissionPendingProcess.fMCProcessedinputGroups)
        {
            // A group whose data type differs from the awaited one stops the whole pass. Later
            // groups are not checked, and the cache is left as it is.
            if (InfoPiece.GetFMCData() != GetAwaitedFMCDataType())
            {
                Debug.LogError(string.Format(
                    "-- Dual validator abort: {0} failed expected {1} data type validation match. --",
                    InfoPiece.processedInputs, GetAwaitedFMCDataType()));
                break;
            }

            var verificationFailure = false;
            foreach (var Fragment in InfoPiece.processedInputs)
            {
                var dataString = Fragment._inputString;

                Debug.Log(DateTime.Now +
                          " -- Dual validator input: " + dataString + " --");
                var verified =
                    Regex.Match(dataString, GetValidationRegularExpressions(GetAwaitedInputIndex()))
                        .Success;

                if (!verified)
                {
                    Debug.LogError("Dual validator: " + dataString + " verification failure");
                    verificationFailure = true;

                    var previousInput = lastSubmissionPendingProcess.fMCProcessedinputGroups[0].processedInputs[0]
                        ._ProcessedFragment.previousInput;
                    var previousButton = lastSubmissionPendingProcess.fMCProcessedinputGroups[0].processedInputs[0]
                        ._ProcessedFragment.corresponingLRButton;

                    var subInputs = lastSubmissionPendingProcess.fMCProcessedinputGroups[0].processedInputs[0]
                        ._ProcessedFragment._reader.subInputHistory.ToArray();

                    // Steps back to the second-to-last entry in the reader's sub text history, so
                    // that history must hold at least two entries.
                    var newSubInput = subInputs[subInputs.Length - 2];

                    lastSubmissionPendingProcess.fMCProcessedinputGroups[0].processedInputs[0]._ProcessedFragment
                        ._reader.SetSubText(newSubInput);
                    FMCScreenRenderer.Instance.SetKeypad("NOT IN DATABASE.");


                    Debug.Log(DateTime.Now +
                              " Dual validator: END - input validation failure");
                    break;
                }

                // An accepted string fills the current slot, and the index then wraps: with two
                // slots it runs 0, 1, 0.
                awaitedInputs[awaitedInputIndex] = dataString;
                awaitedInputIndex++;
                if (awaitedInputIndex > maxInputCount - 1)
                    awaitedInputIndex = 0;


                // The cache counts as full once the last slot is set. Only the accepted group is
                // wrapped in a new FMCProcessedInformation, and the array is then replaced by
                // fresh null slots.
                if (!string.IsNullOrEmpty(awaitedInputs[maxInputCount - 1]))
                {
                    var log = string.Format("Input cache full ({0}).", awaitedInputs.Length);
                    for (var i = 0; i <= maxInputCount - 1; i++)
                        log += string.Format("\n {0} from channel: {1}", awaitedInputs[i], channels[i]);

                    Debug.Log(log);
                    var p = new FMCProcessedInformation();
                    p.fMCProcessedinputGroups = new[] { InfoPiece };
                    ConfirmInputToFlightplan(p);
                    awaitedInputs = new string[maxInputCount];
                }

                Debug.Log(DateTime.Now +
                          " Dual validator: END - input validation successful");
            }

            if (verificationFailure)
            {
                // Any failed fragment discards every cached entry and restarts at slot 0, so a
                // pair must be re-entered from its first value.
                for (var i = 0; i < awaitedInputs.Length; i++) awaitedInputs[i] = null;
                awaitedInputIndex = 0;

                break;
            }
        }
    }

    public void ConfirmInputToFlightplan(FMCProcessedInformation _info)
    {
        Debug.Log("validator announcing processed info.");
    }

    public FmclrButton.FmcFunc GetDataChannel()
    {
        return GetAwaitedDataChannel();
    }

    public FMCInputProcessor.FMCDataType[] GetUniqueFmcDataTypesExpected()
    {
        return GetValidationFMCDataTypes();
    }

    public void OnInputProcessCompletedListener(FMCProcessedInformation _processedInput)
    {
    }

    public void _Verify(FMCProcessedInformation info)
    {
    }
}
