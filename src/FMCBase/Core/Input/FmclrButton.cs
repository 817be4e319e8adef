/*
 * Handles one line-select key beside or below the screen, identified by its FmclrSide. A click
 * does nothing but log when the key is locked or the page is INOP. If the page element on this
 * side has a subpage, the click opens it. Otherwise it checks for an init-request label, then
 * compares the keypad with the row's subtext. A matching keypad is cleared. Other keypad text is
 * applied as input unless a lock or LR deletion mode blocks it. An empty keypad copies the row
 * into the keypad. Other code can listen to the static events, and camera focus events switch the
 * shared description flag.
 */
using Code.SOLNETIA_Code.Flight_Plan;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using FMC_New_Frontend.Core.CAD_Input_Management;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class FmclrButton : FMCUIButton, IFMCClickable, IFMCButton
{
  /// <summary>
  /// FormerlySerializedAs keeps values that were saved under the field name fMCLRSide.
  /// </summary>
  [FormerlySerializedAs("fMCLRSide")] public FmclrSide fMclrSide;
  /// <summary>
  /// A locked key only logs when clicked and never changes page data.
  /// </summary>
  public bool lockButton = false;

  /// <summary>
  /// Used to identify an FMC L/rside key and use it for reading it's respective UIReader's data
  /// </summary>
  public enum FmclrSide
  {
    //STAR to END: Matches with ButtonLRSide on FMCUIReader.
    L1, L2, L3, L4, L5, L6,
    R1, R2, R3, R4, R5, R6,
    M1,
    M2,
    M3,
    M4,
    M5,
    M6,
    NULL,
  }

  //A pseudo-'call_id' in legacy style for identifying the main function of each fmclrButton.
  public enum FmcFunc
  {
    /// <summary>
    /// The current page maps each side to one of these values through GetFMCDataChannel.
    /// </summary>
    None,
    PageLoad,
    SetFlightNumber,
    SetCostIndex,
    SetDepartureAirport,
    SetArrivalAirport,
    SetAlternateAirport,
    SetRoute,
    SetRunway,
    SetCoRoute,
    SetCruiseTemp,
    SetCruiseMach,
    SetTakeoffThrust,
    SetFlexTemp,
    SetVSpeeds,
    SetTransitionAltitude,
    SetClimbThrustReduction,
    SetClimbAcceleration,
    SetLandingFlaps,
    SetLandingGear,
    SetWaypoint,
    SetAltitudeConstraint,
    SetSpeedConstraint,
    SetHoldingPattern,
    SetLateralOffset,
    SetDirectToWaypoint,
    SetAirway,
    SetClimbSchedule,
    SetDescentSchedule,
    SetTopOfDescent,
    SetVnavSpeedLimits,
    SetVnavAltitudeRestrictions,
    SetFuelOnBoard,
    SetZeroFuelWeight,
    SetPayloadWeight,
    SetFuelFlowBias,
    SetCenterOfGravity,
    SetFuelReserve,
    SetWindData,
    SetTemperatureDeviation,
    SetDescentWinds,
    SetClimbWinds,
    SetWeatherConstraints,
    SetEngineOutAcc,
    SetAntiIceSettings,
    SetHydraulics,
    SetApuState,
    SetPressurization,
    SetBleedAirConfiguration,
    SetApproachType,
    SetMinimums,
    SetAutobrake,
    SetTaxiRoute,
    SetArrivalRunway,
    SetFinalApproachFix,
    SetMissedApproachProcedure,
    SetDiversionRoute,
    SetSideslipData,
    SetRnpValue,
    SetTerrainDisplay,
    SetWarningsDisplay,
    SetCabinTemperature,
    SetCrewAlertnessTimer,
    SetDatacomSettings,
    SetDepartureArrival,
    SetV1,
    SetVr,
    SetV2,
    SetGroundTemp,
    SetTropo,
    SetFlapsThs,
    SetTaxiFuel,
    SetTripTime,
    SetPaxCount,
    SetAltnTime,
    SetFinalTime,
    SetMinDestFob,
    SetZfwZfwcg,
    SetBlockFuel,
    SetTowLw,
    SetTripWind,
    SetExtraTime,
    SetToShift,
    SetDepSid,
    SetDepSidTrans,
    SetThrRedAcc,
    SetDestEfob,
    SetAircraftName,
    SetAircraftID,
    SetAircraftEngine,
    SetActiveNavDatabase,
    SetAlternateDepRwy,
    SetAlternateArrRwy,
    SetCrzAlt,
    SetAltnCorte,
    SetDepArrApt,
    GetAppVersion,
    FP1,
    FP2,
    FP3,
    FP4,
    FP5,
    FP6,
    WAYPOINT_INSERT,
  }

  public FmcFunc GetLrChannel()
  {
    // A current page must already be loaded on FMCController.
    FMCPage currentPage = FMCController.Instance.GetCurrentPage();
    return currentPage.GetFMCDataChannel(fMclrSide);
  }

  //Public, static accessor to check all created LRButton instances.
  public static List<FmclrButton> Instances = new List<FmclrButton>();
  /// <summary>
  /// This flag is shared by all keys. It becomes false while the camera is focused on the computer
  /// and true again when the focus is reset.
  /// </summary>
  public static bool DisplayFmclrDescriptions = true;

  /// <summary>
  /// The string is the keypad text as it was before this click was handled.
  /// </summary>
  public static event Action<FmclrButton, string> OnFMCLRClicked;
  public static event Action<FmclrButton> OnFMCLRCopied;

  //Returns the side name of this button, used by UIReaders to identify which button is pressed.
  public string GetFmcButtonID()
  {
    return fMclrSide.ToString();
  }

  public FmclrSide GetFmclrid()
  {
    return fMclrSide;
  }

  /// <summary>
  /// Finds the reader by the page's data channel for this side, while PerformClick finds it by the
  /// side itself.
  /// </summary>
  public FMCScreenUIElement GetReader()
  {
    return FMCScreenRenderer.GetUIReader(GetLrChannel());
  }

  protected override void Awake()
  {
    // The GameObject is renamed to its side, for example "L1". A collider is added so the key can
    // be clicked.
    name = GetFmcButtonID();
    gameObject.AddComponent<BoxCollider>();
    SetButtonTitle("" + fMclrSide.ToString());
    SetButtonDescription("A button for inserting or highlighting elements on the FMC screen.");
    Instances.Add(this);
  }

  protected override void Start()
  {
    base.Start();
    // These are subscribed in Start and removed in OnDestroy, so the static events keep no
    // reference to destroyed keys.
    FMCCameraFocus.OnFMCFocused += OnFMCFocusListener;
    FMCCameraFocus.OnFMCFocusReset += OnFMCFocusReset;
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    Instances.Remove(this);
    FMCCameraFocus.OnFMCFocused -= OnFMCFocusListener;
    FMCCameraFocus.OnFMCFocusReset -= OnFMCFocusReset;
  }

  public override void PerformClick()
  {
    // The keypad text is read before anything else runs, so the self-match test and the event both
    // see the input from before the click.
    string keypadText = FMCScreenRenderer.Instance.GetKeypadText();
    FMCPage currPage = FMCController.Instance.GetCurrentPage();

    // Neither case calls base.PerformClick.
    if (lockButton || currPage.INOP)
    {
      if (lockButton)
        Debug.LogWarning("Clicked locked (" + fMclrSide.ToString() + ") button. (Should-be)Aborting.");
      else
        Debug.LogWarning("Clicked (" + fMclrSide.ToString() + ") button in INOP page.");
    }
    else
    {
      base.PerformClick();

      // Opening a subpage comes first. The keypad text is left as it is and OnFMCLRClicked is not
      // raised.
      FMCPageElement pageElement = currPage.GetFMCPageElement(GetFmclrid());
      if (pageElement != null)
      {
        FMCPage otherPage = pageElement.GetSubpage();
        if (otherPage != null)
        {
          Debug.Log("Current page: " + FMCController.Instance.GetCurrentPage().GetPageTitle());
          Debug.Log("Next page: " + otherPage.GetPageTitle());
          FMCController.Instance.LoadFMCPage(otherPage);
          return;
        }
      }

      // This runs before the row's subtext is read, so an init request that blanks the row affects
      // the comparison below.
      HandleSpecialCases();

      FMCScreenUIElement uiReader = FMCScreenRenderer.GetUIReader(this.fMclrSide);
      string lrSubText = uiReader.GetSubText();
      // For example, if the row shows "FL350" and the keypad holds "FL350", pressing the key again
      // clears the keypad. When both are empty they also match, and nothing is cleared.
      bool selfMatch = keypadText == lrSubText;

      if (selfMatch)
      {
        if (keypadText != string.Empty) FMCScreenRenderer.Instance.ClearKeypad();
      }
      else if (currPage.INOP)
      {
        Debug.LogError("Page is INOP, aborting LR click.");
      }
      else
      {
        bool validKeypadInput = keypadText != string.Empty;
        // This is worked out before the input is applied, because a deletion can refresh the page
        // and reset the deletion mode.
        bool deletion = validKeypadInput && FMCLRDeletionMode();
        if (validKeypadInput)
        {
          ApplyKeypadInput(keypadText);
        }
        else
        {
          if (pageElement != null && pageElement.GetSubpage() != null)
          {
            _HandlePageNavigation();
          }
          else
          {
            // With an empty keypad and no subpage, the row's text is copied into the keypad if the
            // row allows copying.
            TryCopyContentToKeypad();
          }
        }

        // A deletion carried out has refreshed the page (resetting the deletion system): the row now holds what came after.
        if (deletion && !FMCDeletionSystem.GetAwaitingDeletion()) return;
        OnFMCLRClicked?.Invoke(this, keypadText);
        if (deletion) FMCDeletionSystem.SetAwaitingDeletion(false); // a refused deletion ends once the click is answered
        Debug.Log("OnFMCLRClicked");
      }
    }
  }

  public void TryCopyContentToKeypad()
  {
    FMCScreenUIElement uiReader = FMCScreenRenderer.GetUIReader(fMclrSide);
    if (uiReader.GetCopyEnabled())
    {
      FMCScreenRenderer.Instance.SetKeypad(uiReader.GetSubText());
      // ENTIRE mode makes the next numpad press clear the copied text instead of adding to it.
      FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.ENTIRE);
      OnFMCLRCopied?.Invoke(this);
    }
    else
      Debug.LogWarning(string.Format("Error: Can't copy ({0}) content to keypad.", uiReader.ButtonLRSide));
  }

  private void ApplyKeypadInput(string input)
  {
    // A lock or LR deletion mode takes the place of the input. In deletion mode the row's content
    // is deleted instead.
    if (_CheckAndResolveInputBlockers())
      return;
    FMCInputManager.ApplyInputToFMC(this, input);
  }

  private void _HandlePageNavigation()
  {
    FMCPage currentPage = FMCController.Instance.GetCurrentPage();
    FMCPageElement pageElement = currentPage.GetFMCPageElement(fMclrSide);
    if (pageElement != null)
    {
      FMCPage targetPage = pageElement.GetSubpage();
      if (targetPage != null)
        FMCController.Instance.LoadFMCPage(targetPage);
    }
  }

  /// <summary>
  /// Returns true when the click has been used up, so the keypad text must not be applied.
  /// </summary>
  protected virtual bool _CheckAndResolveInputBlockers()
  {
    if (lockButton)
    {
      Debug.LogError("Clicked a locked " + GetFmclrid().ToString() + ".");
      return true;
    }
    else if (FMCLRDeletionMode())
    {
      FMCDeletionSystem.DeleteUIReaderContent(this);
      return true;
    }
    return false;
  }

  private bool FMCLRDeletionMode()
  {
    return FMCDeletionSystem.GetDeletionMode() == FMCDeletionSystem.NormalModeDeletionTarget.LR;
  }

  /// <summary>
  /// The main text is lowercased and searched for the literal characters backslash-n, not a
  /// newline. On a match it starts a random init request, blanks the row and shows a message.
  /// </summary>
  protected virtual void HandleSpecialCases()
  {
    //The button is responsible for knowing what it's label says against certain condition matches and using appropriate codepaths.
    if (FMCScreenRenderer.Instance.GetButtonUIReader(fMclrSide).GetMainText().ToLower().Contains("init \\nrequest*"))
    {
      FMCInitializerSystem.StartFmcInitRequestFlightData(FMCInitializerSystem.FMCInitRequestType.RANDOM);
      FMCScreenRenderer.Instance.GetButtonUIReader(fMclrSide).SetMainText("");
      FMCScreenRenderer.Instance.GetButtonUIReader(fMclrSide).SetSubText("");
      FMCScreenRenderer.Instance.ThrowFMCMessage("INIT REQUEST COMPLETE.");
    }
  }

  protected virtual void OnFMCFocusListener(FMCCameraFocusSettings settings)
  {
    DisplayFmclrDescriptions = false;
  }

  protected virtual void OnFMCFocusReset()
  {
    DisplayFmclrDescriptions = true;
  }
}
