/*
 * Routes keypad input from the FMC line-select buttons and handles mouse picking of on-screen
 * buttons. ApplyInputToFMC branches on the static input flow. In NORMAL flow, an entry with a
 * leading or trailing slash goes to the slash-swap path; otherwise it is checked against the
 * channel regex, fragmented for the processor and recorded as an FMCInsertionReport. In any other
 * flow the raw string is only broadcast through OnFMCLRInput. Unless lockButtons is set, Update
 * raycasts from the mouse each frame, shows button descriptions on hover and clicks any
 * IFMCClickable under the cursor.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages inputs from the user on the keypad.
/// </summary>
public class FMCInputManager : MonoBehaviour
{
    #region ACCESORS AND USES
    /// <summary>
    /// Static, so the flow set by one caller applies to every later ApplyInputToFMC call until it
    /// is set again.
    /// </summary>
    private static InputFlow _InputFlow = InputFlow.NORMAL;
    public static void SetInputFlow(InputFlow flow) 
    { 
        _InputFlow = flow; Debug.Log($"Set Input Flow to: {_InputFlow}");
    }
    public static InputFlow GetInputFlow()
    {
        return _InputFlow;
    }
    #endregion

    /// <summary>
    /// True when the keypad holds nothing after CleanString; in that case a failed match copies the
    /// button's content to the keypad instead of showing an error.
    /// </summary>
    private static bool GetReaderContentCopyConditions()
    {
        return FMCStringUtility.CleanString(FMCScreenRenderer.Instance.GetKeypadText()) == string.Empty;
    }

    public static bool lockButtons = false;

    public static bool keyboardInputActive = false;

    [SerializeField]
    private LayerMask clickLayerMask;

    /// <summary>
    /// Shown on the keypad when input fails the channel regex.
    /// </summary>
    [SerializeField]
    public static string incorrectFormatMessage = "INCORRECT FORMAT.";

    [SerializeField]
    public static string notInDatabaseMessage = "NOT IN DATABASE.";

    public static string GetIncorrectInputMessage()
    {
        return incorrectFormatMessage;
    }
    public static string GetNotInDatabaseMessage()
    {
        return notInDatabaseMessage;
    }

    /// <summary>
    /// Raised in both flows with the raw input, the button side and the flow that was active.
    /// </summary>
    public static event Action<string, FmclrButton.FmclrSide, InputFlow> OnFMCLRInput;

    public enum InputFlow
    {
        NORMAL,
        WAYPOINT
    }

    public static List<FMCInsertionReport> fMCInsertionReports = new List<FMCInsertionReport>();

    #region PROCESSING
    /// <summary>
    /// Expects a non-empty input, since it reads the first and last characters; e.g. "/ABC" or
    /// "ABC/" takes the slashed path and "ABC" the normal one.
    /// </summary>
    public static void ApplyInputToFMC(FmclrButton _btn, string input) //input is string read by keypad. (All case!)
    {
        //Essentially we prepare the FMC for input processing after it has passed barebones data validation
        //This process uses the current page loaded's FMCDataDB (database access class), FMCDataElements (save data for a mini-database)
        //The Click() function, the UI, and others

        if (GetInputFlow() == InputFlow.NORMAL)
        {
            //Input flow of type NORMAL.

            bool leading = input[0] == '/';
            bool trailing = input[input.Length - 1] == '/';
            bool slash = leading || trailing;

            if (slash)
            {
                ApplyInputSlashed(_btn, input);
            }
            else
            {
                ApplyInputNormal(_btn, input);
            }
            // Raised only after the slashed or normal processing has returned.
            OnFMCLRInput?.Invoke(input, _btn.GetFmclrid(), GetInputFlow());
            Debug.Log("Normal Input Flow concluded.");
            return;
        }
        else
        {
            //Input flow of any other type. eg. INSERT WP page...

            //Processing up to you, simply send the r.aw data.
            Debug.Log("ALTERNATE INPUT SENT.");
            OnFMCLRInput?.Invoke(input, _btn.GetFmclrid(), GetInputFlow());
            Debug.Log("Alternate Input Flow concluded.");
            return;
        }
    }
    /// <summary>
    /// Returns silently when the current page maps the button to no channel. It logs an error and
    /// returns when the channel has no data save or its regex is null or empty.
    /// </summary>
    private static void ApplyInputNormal(FmclrButton _btn, string input) //Input processing, the respective code is here.
    {
        FMCDataDB selectedDatabase = FMCDataRelay.instance.GetSelectedFMCDatabase();
        FmclrButton.FmcFunc dataChannel = FMCController.Instance.GetCurrentPage().GetFMCDataChannel(_btn.GetFmclrid());

        if (dataChannel == FmclrButton.FmcFunc.None)
            return;

        // The data save is only checked for existence here.
        var elem = selectedDatabase.PullDataSave(dataChannel);

        if (elem == null)
        {
            Debug.LogError($"FMC: Data save not found for channel: {dataChannel}. aborting.");
            return;
        }

        string buttonRegex = FMCRegex.instance.GetChannelRegex(dataChannel);
        if (buttonRegex == null)
        {
            Debug.LogError($"FMC: No channel REGEX was found in the FMCRegex script to compare input with.");
            return;
        }
        else if (buttonRegex == "")
        {
            Debug.LogError($"FMC: EMPTY (\"\") channel REGEX was found in the FMCRegex script to compare input with.");
            return;
        }
        // The regex is tested against the upper-cased, cleaned input, while the fragmenter and the
        // report receive the input string unchanged.
        bool match = Regex.Match(FMCStringUtility.CleanString(input.ToUpper()), buttonRegex).Success;
        if (match)
        {
            //CORRECT INPUT
            FMCScreenUIElement valueReader = FMCScreenRenderer.GetUIReader(dataChannel);

            // Fragment raises its completion event before returning, so the processor's handlers
            // run before the page is flagged and the report is made.
            FMCInputFragmenter.Fragment(input, dataChannel); //Sends the fragmentation task, it will later notify us when it's complete.

            FMCPageManager.instance.FlagPageHasChanged();

            // The report samples the reader's texts at this point, after the fragment subscribers
            // have run.
            FMCInsertionReport.InsertFMCData(_btn, input, out var _report);
            _report.LRButtonRegex = buttonRegex;

            Debug.Log("USER-INPUT PROCESS COMPLETE.");
        }
        else
        {
            //Incorrect input detected, send warning to screen.

            if (GetReaderContentCopyConditions())
            {
                // When an empty keypad fails the regex, this branch pulls the line's content up
                // instead of showing the error message.
                _btn.TryCopyContentToKeypad();
            }
            else
            {
                Debug.LogError("FMC: incorrect regular expression match for LR input. \nInput = " + input.ToUpper() + "\nRegex expected = " + buttonRegex);
                FMCScreenRenderer.Instance.SetKeypad(GetIncorrectInputMessage());
            }
        }
    }

    /// <summary>
    /// Removes the slashes, cleans the text and asks FMCSlashedInputManager for the swapped value
    /// for the detected data type. If the swapped value equals the line's current sub text, an
    /// error is thrown. Otherwise the value is placed on the keypad and the button's click is
    /// performed with it.
    /// </summary>
    private static void ApplyInputSlashed(FmclrButton _btn, string input)
    {
        // All slashes are removed, not only the leading or trailing one.
        input = input.Replace("/", string.Empty);
        input = FMCStringUtility.CleanString(input);
        Debug.Log("Removed slash: " + input);
        string swappedInput = FMCSlashedInputManager.FMCLRSwap(_btn, FMCRegex.GetFmcDataTypeForString(input), input, 0);
        if (swappedInput == FMCScreenRenderer.Instance.GetButtonUIReader(_btn.fMclrSide).GetSubText())
        {
            FMCScreenRenderer.Instance.ThrowFMCError("Invalid Input.");
            return;
        }
        else
        {
            FMCScreenRenderer.Instance.SetKeypad(swappedInput);
            _btn.PerformClick();
            Debug.Log("Detected slash mode.");
        }
    }
    #endregion

    /// <summary>
    /// lockButtons suspends both hover descriptions and clicks.
    /// </summary>
    private void Update()
    {
        if (!lockButtons) HandleFMCButtonClicks();
    }
    protected virtual void HandleFMCButtonClicks()
    {
        // Casts from Camera.main through the mouse position; the ray reaches 999 units and only
        // hits colliders on clickLayerMask.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;

        Physics.Raycast(ray, out hitInfo, 999f, clickLayerMask);

        // hitInfo stays at its default when nothing is hit, so a null collider means a miss.
        if (hitInfo.collider != null)
        {
            // button is null when the collider has no FmclrButton, and it is passed on as is.
            FmclrButton button = hitInfo.collider.GetComponent<FmclrButton>();

            //Display description as you aim through.
            UIButtonDescription.ConfigureFMCLRDescription(button);

            //Click detection check
            if (Input.GetMouseButtonDown(0))
            {
                // Clicks go through IFMCClickable rather than FmclrButton.
                IFMCClickable clickable = hitInfo.collider.GetComponent<IFMCClickable>();

                if (clickable != null)
                {
                    clickable.PerformClick();
                }
            }
            
        }
        else
        {
            // On a miss the description panel collapses, if one exists.
            if (UIButtonDescription.instance != null) UIButtonDescription.instance.SetExpand(false);
        }
    }
}

/// <summary>
/// Insertion Report returned after the user inputs data on the FMC.
/// </summary>
public class FMCInsertionReport
{
    #region PUBLIC
    public float insertionTime = 0;

    public string inputString = string.Empty;

    public string LRButtonRegex = string.Empty;

    public FmclrButton.FmclrSide buttonLRID;

    public FmclrButton.FmcFunc dataChannel = FmclrButton.FmcFunc.None;

    public static event Action<FMCInsertionReport> OnInsertionReport;

    public FMCInsertionReport()
    {
        insertionTime = Time.time;
    }
    #endregion

    #region PRIVATE
    /// <summary>
    /// Set from the renderer instance's button reader; the sampled texts in InsertFMCData come from
    /// a separate static GetUIReader lookup.
    /// </summary>
    private FMCScreenUIElement reader;

    public string _readerMainText = string.Empty;
    public string _readerSubText = string.Empty;

    /// <summary>
    /// Every report made by InsertFMCData is appended here.
    /// </summary>
    public static List<FMCInsertionReport> insertionsHistory = new List<FMCInsertionReport>();

    public FMCPage fmcPage = null;
    #endregion

    #region ACCESSORS
    /// <summary>
    /// Builds a report from the current page and the button's side, then samples the reader's main
    /// and sub text at call time. It appends the report to insertionsHistory and raises
    /// OnInsertionReport before returning. Subscribers therefore see the report before the caller
    /// sets LRButtonRegex on it.
    /// </summary>
    public static void InsertFMCData(FmclrButton _btn, string keypadCache, out FMCInsertionReport _report)
    {
        FMCInsertionReport report = new FMCInsertionReport(); //Creates report..

        report.buttonLRID = _btn.GetFmclrid();
        report.fmcPage = FMCController.Instance.GetCurrentPage();
        report.inputString = keypadCache;
        // The channel is looked up again from the current page, in the same way ApplyInputNormal
        // looks it up.
        report.dataChannel = FMCController.Instance.GetCurrentPage().GetFMCDataChannel(report.buttonLRID);

        report.reader = FMCScreenRenderer.Instance.GetButtonUIReader(_btn.GetFmclrid());

        FMCScreenUIElement reader = FMCScreenRenderer.GetUIReader(_btn.GetFmclrid()); //Temp reader for sampling value

        report._readerMainText = reader.GetMainText();
        report._readerSubText = reader.GetSubText();

        _report = report;

        insertionsHistory.Add(report);
        OnInsertionReport?.Invoke(report);

        Debug.Log($"{DateTime.Now.ToString()} You have clicked {report._readerMainText} with original value of {report._readerSubText} in the {report.fmcPage.GetPageTitle()} page with an input of {keypadCache}.");
    } 
    #endregion
}
