/*
 * Drives the first flight-plan page of the FMC. It maps the line-select rows to route waypoints,
 * draws a scrolled window of the complete route onto those rows, and turns row clicks and keypad
 * entries into waypoint lookups, discontinuity replacements and insertions. One MonoBehaviour
 * stores itself in a static instance field on Awake, subscribes to static page-load, data-written,
 * init-finished and line-select events on Start, and unsubscribes on destroy. Each route change
 * ends in UpdateWaypoints or a page reload, which relinks rows to waypoints, and every lookup by
 * button side depends on those links. The object also acts as a lock author for rows held in its
 * slave list.
 */
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using Code.SOLNETIA_Code.Flight_Plan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Routes inputs to the appropriate destinations.
/// </summary>
public class FMCRoutingSystem : MonoBehaviour, IFmcReaderLockAuthor
{
    /// <summary>
    /// Set in Awake and read by the static scroll methods, so ScrollWaypoints and ResetScroller
    /// need Awake to have run; if several components exist, the last one to wake is used.
    /// </summary>
    public static FMCRoutingSystem instance;
    #region Routing Mechanisms

    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// If the current FMC page is the first page of the FlightPlan section.
    /// </summary>
    public static bool OnAppropriatePage()
    {
        // True only when the current page's category is F_PLN and the renderer reports page number
        // 1; every scroll, redraw and route-entry path below is gated on this.
        bool c_PageType_F_PLN = FMCController.Instance.GetCurrentPage().GetFMCPageCategory() == FMCPage.FMCPageCategory.F_PLN;
        
        bool c_PageType_1 = FMCScreenRenderer.GetPageNumber() == 1;

        // Reference: 1. CDU Management MMR v1.1 (page 21 to 25)
        bool FinalCheck = c_PageType_F_PLN && c_PageType_1;
        return FinalCheck;
    }
    /// <summary>
    /// Route keypad entries are handled only in WAYPOINT flow, which FMCPageLoadListener sets each
    /// time the first flight-plan page loads.
    /// </summary>
    public static bool AppropriateInputFlow()
    {
          return FMCInputManager.GetInputFlow() == FMCInputManager.InputFlow.WAYPOINT;
    }

    /// <summary>
    /// Combined gate used by the click and input listeners: right page and right input flow.
    /// </summary>
    public static bool AppropriateContext()
    {
        return OnAppropriatePage() && AppropriateInputFlow();
    }

    /// <summary>
    /// Row bound to the FP1 channel; SetHeaderText writes column headings into it, and it is the
    /// fixed header slot when fixedHeader is on.
    /// </summary>
    private FMCScreenUIElement TopReader()
    {
        return FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.FP1);
    }
    /// <summary>
    /// Row bound to the FP6 channel; Update compares its subtext with the last route waypoint to
    /// decide whether scrolling down may continue.
    /// </summary>
    private FMCScreenUIElement BottomReader()
    {
        return FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.FP6);
    }
    #endregion
    #region DIS Deletion
    /// <summary>
    /// Removes the waypoint from the route without redrawing, so rows keep their old links until
    /// UpdateWaypoints runs.
    /// </summary>
    public void DeleteDiscontinuity(FlightplanWaypoint wp)
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();

        // We can do this since the waypoints are organized by the FMC on loading the FPL references.
        route.EraseWaypoint(wp);
    }
    #endregion
    #region Other
    /// <summary>
    /// Attempts to build a waypoint structure from the Left-Right input commands.
    /// </summary>
    public FlightplanWaypoint TryGetWaypointFromLR(string waypointName, FmclrButton.FmclrSide id)
    {
        // Upper-cased so the discontinuity test and the name comparison below ignore the case of
        // the entry.
        waypointName = waypointName.ToUpper();

        // Unanchored, so it succeeds when the pattern matches anywhere in the name, whereas
        // TrySwapWaypointIntoDiscontinuityWaypoint anchors the same pattern with ^ and $.
        bool isValidWpRegex = Regex.Match(waypointName, FMCRegex.GetWaypointRegex()).Success;
        // A name equal to the discontinuity string takes the discontinuity branch even if it also
        // matches the waypoint pattern.
        bool isDiscontinuity = FlightplanWaypoint.GetDiscontinuityString().ToUpper() == waypointName;
        if (isValidWpRegex && !isDiscontinuity)
        {
            FlightplanWaypoint[] route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute().GetCompleteRouteWaypoints();

            // Searches in route order and returns the first name match, so a later waypoint with
            // the same name is never returned.
            foreach (FlightplanWaypoint point in route)
            {
                if (point.GetWaypointRealName().ToUpper() == waypointName)
                {
                    return point;
                }
            }
        }
        else if (isDiscontinuity)
        {
            // Discontinuities all share the same name, so they are told apart by the side of the
            // row each is currently linked to; ones scrolled off the page have no reader and are
            // skipped.
            FlightplanWaypoint[] discontinuities = GetFlightplanDiscontinuities();
            foreach(FlightplanWaypoint dWaypoint in discontinuities)
            {
                if(dWaypoint.GetLinkedReader() != null && dWaypoint.GetLinkedReader().ButtonLRSide == id)
                {
                    return dWaypoint;
                }
            }
        }
        else
        {
            // The only logged outcome; a valid name missing from the route, or a discontinuity not
            // on the given row, falls through to the null at the end without a message.
            Debug.LogError($"Invalid waypoint Entry for: {waypointName} : invalid WP name.");

            return null;
        }
        

        return null;
    }
    #region Route Getters
    /// <summary>
    /// Returns the first waypoint, in route order, whose linked row has this side; links come from
    /// the last CreateOrUpdateRoutePage run, so the result reflects what is currently drawn.
    /// </summary>
    public static FlightplanWaypoint TryGetFlightplanWaypointFromLrid(FmclrButton.FmclrSide id)
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();

        FlightplanWaypoint[] points = route.GetCompleteRouteWaypoints();

        foreach (FlightplanWaypoint point in points)
        {
            if (point.GetLinkedReader() == null)
                continue;
            if (point.GetLinkedReader().ButtonLRSide == id)
            {
                Debug.Log($"Retrieved waypoint from ({id.ToString()}): {point.GetWaypointRealName()}");
                return point;
            }

        }

        // Reached when no linked row has this side, for example a row left empty past the end of
        // the route.
        Debug.Log($"Retrieved NULL waypoint from ({id.ToString()})");

        return null;
    }
    /// <summary>
    /// Returns the discontinuities in route order; with none it returns an empty array, not null.
    /// </summary>
    public FlightplanWaypoint[] GetFlightplanDiscontinuities()
    {
        FlightplanWaypoint[] points = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute().GetCompleteRouteWaypoints();

        List<FlightplanWaypoint> discontinuities = new List<FlightplanWaypoint>();

        foreach (FlightplanWaypoint wp in points)
        {
            if (wp.IsDiscontinuity())
                discontinuities.Add(wp);
        }

        Debug.Log(string.Format("Retrieved {0} discontinuities.", discontinuities.Count));

        return discontinuities.ToArray();
    }
    #endregion
    #endregion

    #region Waypoint Scroll
    /// <summary>
    /// Goes through ScrollWaypoints(0), which sets the index to 0 and redraws, but only on the
    /// first flight-plan page; elsewhere it logs and leaves the index unchanged.
    /// </summary>
    public static void ResetScroller()
    {
        ScrollWaypoints(0);
    }

    /// <summary>
    /// Route index of the waypoint drawn in the first route row; ScrollWaypoints keeps it within
    /// GetMinScrollIndex() and GetMaxScrollIndex(), and FMCPageLoadListener clamps it again on
    /// reload.
    /// </summary>
    private int scroller = 0;

    /// <summary>
    /// While true, the destination is drawn only on the FP6 row and is skipped among the scrolled
    /// rows, and deleting on L6 is refused.
    /// </summary>
    private bool fixedFooter = true;
    /// <summary>
    /// False by default, so the first route waypoint scrolls with the others and L1 is never
    /// treated as a fixed header.
    /// </summary>
    private bool fixedHeader = false;

    public bool GetFixedFooter()
    {
        return fixedFooter;
    }
    public bool GetFixedHeader()
    {
        return fixedHeader;
    }


    /// <summary>
    /// Requires an initialized origin and more than six route waypoints; for example, 9 waypoints
    /// are scrollable and 6 are not.
    /// </summary>
    private bool Scrollable()
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        bool shouldBeScrollableTester = route.GetOriginData().IsInitialized();
        if (!shouldBeScrollableTester)
            return false;

        return route.GetCompleteRouteWaypoints().Length > 6;
    }
    public int GetMaxScrollIndex()
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        // For example, 9 waypoints give a maximum index of 3, so indices 3 to 8 fill six rows; an
        // unscrollable route gives 0.
        return Scrollable() ? route.GetCompleteRouteWaypoints().Length - 6 : 0;
    }
    public int GetMinScrollIndex()
    {
        return 0;
    }
    #endregion
    #region Waypoint Insertion System
    /// <summary>
    /// Raised by InsertWaypoint with WaypointInsertionArgs and by discontinuity replacement with
    /// DiscontinuityReplacementArgs, so handlers may receive either type.
    /// </summary>
    public static event Action<WaypointInsertionArgs> OnWaypointInserted;
    #endregion

    #region Route Construction

    /// <summary>
    /// Subscribing here instead of in Awake means the static instance is already set before any
    /// handler can run.
    /// </summary>
    private void Start()
    {
        Subscribe();
    }

    /// <summary>
    /// Rebuilds the route keeping the current origin and destination airports, with empty
    /// departure, enroute and arrival lists; given the empty enroute list, ConstructRoute's
    /// constraint step only logs and assigns nothing.
    /// </summary>
    void CreateFakeRoute()
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();

        StructuredRouteArgs args = new StructuredRouteArgs(
            route.GetOriginData().GetSelectedAirport(),
            new FlightplanWaypoint[0],
            new FlightplanWaypoint[0],
            new FlightplanWaypoint[0],
            new FlightplanWaypoint[0],
            route.GetDestinationData().GetSelectedAirport());
        ConstructRoute(args);
    }
   void ConstructRoute(StructuredRouteArgs args)
    {
        // Enroute data is cleared first so the new enroute list does not mix with the old one;
        // constraints are set on the argument waypoints before they are stored.
        FlightplanRoute proute = GlobalFlightData.Instance._flightplanProfile.GetRoute();
        proute.GetEnrouteData().ClearAllData();
        //Generate constraints
        CreateFakeConstraintsForWaypoints(args.GetEnrouteWaypoints());
        proute.GetOriginData().SetSelectedAirport(args.GetOrigin().GetAirportJS());
        proute.GetDestinationData().SetSelectedAirport(args.GetDestination().GetAirportJS());

        proute.GetDepartureProcedureData().SetWaypoints(args.GetDepartureWaypoints());
        proute.GetEnrouteData().SetEnrouteWaypoints(args.GetEnrouteWaypoints());
        proute.GetArrivalProcedureData().SetWaypoints(args.GetArrivalWaypoints());
        

    }

    /// <summary>
    /// Gives each waypoint a random speed and altitude constraint; null or empty input logs and
    /// returns without changes.
    /// </summary>
    void CreateFakeConstraintsForWaypoints(params FlightplanWaypoint[] points)
    {
        if (points == null || points.Length == 0)
        {
            Debug.LogError("Provided no Flightplan waypoints to set constraints to.");
            return;
        }
            

        foreach (FlightplanWaypoint point in points)
        {
            // Unity's integer Random.Range excludes the upper bound, so this yields 220 to 250.
            int speedConstraint = UnityEngine.Random.Range(220, 251); // separate to have no chance of getting same values.
            // For example, 237 becomes 235, so speeds stay within 220 to 250.
            speedConstraint = 5 * (speedConstraint/5); // Make it divisible by 5 (instead of using rng.Next(0,6) and +1 all case values.
            // Yields 5000 to 15000; the next line floors it to a multiple of 50, e.g. 12349
            // becomes 12300.
            int altitudeConstraint = UnityEngine.Random.Range(5000, 15001);
            altitudeConstraint = 50 * (altitudeConstraint / 50);

            point.SetConstraints(speedConstraint, altitudeConstraint);
        }

        Debug.Log($"Generated constraints for {points.Length} waypoints.");
    }

    /// <summary>
    /// Handler for the init-finished event; it rebuilds the route through CreateFakeRoute.
    /// </summary>
    void CreateFpRoute()
    {
        CreateFakeRoute();
    }
    #endregion
    /// <summary>
    /// The subscribed events are static, so without this they would keep calling handlers on a
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        Unsubscribe();
    }
    /// <summary>
    /// Polls keyboard arrows once per key-down frame: Down and Up scroll one waypoint while the
    /// page is showing and the route is scrollable.
    /// </summary>
    private void Update()
    {
        if (Input.anyKeyDown)
        {
            if (Scrollable() && OnAppropriatePage())
            {
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();

                    // Down is allowed only while the cleaned FP6 subtext differs from the cleaned
                    // last route name, which stops scrolling once the last waypoint shows at the
                    // bottom, in addition to the clamp in ScrollWaypoints.
                    string bottomLrWpName = FMCStringUtility.CleanString(BottomReader().GetSubText().ToUpper());
                    string lastRouteWpName = FMCStringUtility.CleanString(route.GetCompleteRouteWaypoints()[route.GetCompleteRouteWaypoints().Length - 1].GetWaypointRealName());
                    if (bottomLrWpName != lastRouteWpName)
                    {
                        ScrollWaypoints(+1);
                    }
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    ScrollWaypoints(-1);
                }
            }
            else
            {
                // Any key press off the page, or on an unscrollable route, resets the index;
                // UpdateWaypoints then returns early off the page, so there only the index
                // changes.
                if (scroller != 0)
                {
                    scroller = 0;
                    UpdateWaypoints();
                }
            }
        }
    }
    /// <summary>
    /// </summary>
    /// <param name="increments">The amount of waypoints to jump.</param>
    public static void ScrollWaypoints(int increments)
    {
        // The page check comes first, so ResetScroller called off the page leaves the index as it
        // was.
        if (!OnAppropriatePage())
        {
            Debug.LogError("Attempting to scroll waypoints outside of appropriate page.");
            return;
        }


        // Already max scrolled -> return
        if (increments > 0)
        {
            // Returning here at the limit skips the redraw, so pressing Down at the bottom does
            // nothing.
            if (instance.scroller == instance.GetMaxScrollIndex())
                return;
        }
        else if(increments < 0)
        {
            if (instance.scroller == instance.GetMinScrollIndex())
                return;
        }
        else if (increments == 0) 
        {
            // Zero means reset: the index becomes 0, adding 0 keeps it there, and the page is
            // redrawn.
            instance.scroller = 0;
        }

        instance.scroller += increments;
        // For example, with a maximum of 3, an index of 2 and increments of +5, the sum 7 is
        // clamped to 3.
        instance.scroller = Mathf.Clamp(instance.scroller, instance.GetMinScrollIndex(), instance.GetMaxScrollIndex());
        instance.UpdateWaypoints();
    }
    /// <summary>
    /// Every handler added here is on a static event; overrides must keep Unsubscribe removing the
    /// same set.
    /// </summary>
    protected virtual void Subscribe()
    {
        FMCPageManager.OnFMCPageLoaded += FMCPageLoadListener;

        FMCDataWriter.OnFMCDataWritten += OnFMCDataWritten;
        FMCInitializerSystem.OnFmcInitRequestFlightDataFinished += CreateFpRoute;

        FmclrButton.OnFMCLRClicked += OnFMCLRClickedListener;
        FMCInputManager.OnFMCLRInput += OnFMCLRInputListener;
    }


    protected virtual void Unsubscribe()
    {
       
        FMCPageManager.OnFMCPageLoaded -= FMCPageLoadListener;

        FMCDataWriter.OnFMCDataWritten -= OnFMCDataWritten;
        FMCInitializerSystem.OnFmcInitRequestFlightDataFinished -= CreateFpRoute;

        FmclrButton.OnFMCLRClicked -= OnFMCLRClickedListener;
        FMCInputManager.OnFMCLRInput -= OnFMCLRInputListener;
    }

    protected virtual bool CheckIsHeader(FmclrButton clickedLr)
    {
        // Always false while fixedHeader keeps its default of false.
        return GetFixedHeader() && clickedLr.GetFmclrid() == FmclrButton.FmclrSide.L1;
    }
    protected virtual bool CheckIsFooter(FmclrButton clickedLr)
    {
        return GetFixedFooter() && clickedLr.GetFmclrid() == FmclrButton.FmclrSide.L6;
    }
    /// <summary>
    /// Handles a row click on the first flight-plan page: on a discontinuity the keypad text
    /// replaces it, and on any other waypoint its data page opens.
    /// </summary>
    protected virtual void OnFMCLRClickedListener(FmclrButton clickedLr, string keypad)
    {
        if (!AppropriateContext())
            return;

        keypad = keypad.ToUpper();
        // In deletion mode, only the fixed header and footer rows are refused here; other rows
        // continue to the normal handling below.
        if (FMCDeletionSystem.GetAwaitingDeletion())
        {
            if (CheckIsHeader(clickedLr))
            {
                Debug.LogError("Attempting to delete a fixed header waypoint on L1. Aborting.");
                FMCScreenRenderer.Instance.ThrowFMCError("HEADER DEL. ABORT");
                return;
            }
            else if (CheckIsFooter(clickedLr))
            {
                Debug.LogError("Attempting to delete a fixed footer waypoint on L6. Aborting.");
                FMCScreenRenderer.Instance.ThrowFMCError("FOOTER DEL. ABORT");
                return;
            }

        }

        // Uses the row links from the last redraw, so a row past the end of the route gives null
        // and the method returns quietly.
        var routeLrWp = TryGetFlightplanWaypointFromLrid(clickedLr.fMclrSide);

        bool waypointExists = routeLrWp != null;
        bool isDiscontinuity = waypointExists && routeLrWp.IsDiscontinuity();

        if (waypointExists)
        {
            if (isDiscontinuity)
            {
                Debug.Log("Clicked a discontinuity waypoint: " + routeLrWp.GetWaypointRealName());

                // The caller has already upper-cased the keypad text, which the anchored pattern
                // check inside relies on.
                if (TrySwapWaypointIntoDiscontinuityWaypoint(keypad, routeLrWp, out FlightplanWaypoint finalWaypoint))
                {
                    Debug.Log("** Waypoint insertion attempt of [" + finalWaypoint.GetWaypointRealName() + "] successful. **");
                }
                else
                {
                    Debug.LogError("** Waypoint insertion attempt of [" + keypad + "] failed. **");
                }
            }
            else
            {
                // Stores this waypoint as the target that InsertWaypoint later uses when an entry
                // is made on the waypoint selection page.
                FlightplanWaypoint.SetLastInteractedWaypoint(routeLrWp);
                string waypointName = routeLrWp.GetWaypointRealName();
                // string.Format uses the enum name, so a waypoint of type Vordme gives "<Vordme
                // DATA>".
                string waypointType = string.Format("<{0} DATA>", routeLrWp.GetWaypointType());

                Debug.Log("Waypoint data to be shown: " + waypointName + " // " + waypointType);

                FMCPageManager.LoadWaypointSelectionPage(waypointName, waypointType);
                Debug.Log("Opening waypoint data FMC page for waypoint " + routeLrWp.GetWaypointRealName() + ".");
            }
        }
        else
            return;

        // Reached only when the clicked row had a linked waypoint.
        Debug.Log("FMC Routing system listened to FMCLR click (" + clickedLr.GetReader().GetSubText() + ").");
    }

    /// <summary>
    /// This function should be only used when the input is meant to replace a discontinuity waypoint.
    /// </summary>
    /// <param name="keypad">The user input.</param>
    /// <param name="discontinuity_wp">The target intended to be replaced.</param>
    /// <param name="newWaypoint">The final waypoint created if the method was successful.</param>
    protected virtual bool TrySwapWaypointIntoDiscontinuityWaypoint(string keypad, FlightplanWaypoint discontinuity_wp, out FlightplanWaypoint newWaypoint)
    {
        // Anchored, so the entire keypad text must match the waypoint pattern, not just a part of
        // it.
        bool isNewWaypointNameValidRegex =  Regex.IsMatch(keypad, "^" + FMCRegex.GetWaypointRegex() + "$");
        bool isDiscontinuity = discontinuity_wp.IsDiscontinuity();

        bool wayPointInsertTester = isNewWaypointNameValidRegex && isDiscontinuity;

        if (wayPointInsertTester)
        {
            bool correctName = FlightplanWaypoint.CheckValidRegex(keypad.ToUpper());

            if (!correctName)
            {
                Debug.LogError("Incorrect waypoint name: " + keypad);
            }

            Debug.LogWarning("Waypoint validation is not yet implemented.");

            string name = keypad.ToUpper();
            // The type is looked up from the name alone; the new waypoint is created with the same
            // name the user typed.
            WaypointType type = FlightplanWaypoint.GetFirstWaypointTypeForString(name);
            newWaypoint = new FlightplanWaypoint(name, type, true);

            Debug.Log(string.Format("Created new waypoint: NAME [{0}] / TYPE [{1}].", name, type));

            Debug.Log("Ready to insert new waypoint: " + name);

            FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
            // Swaps the discontinuity for the new waypoint in place within the route.
            route.TryReplaceWaypointWith(discontinuity_wp, newWaypoint);
            




            

            // The redraw relinks rows so the new waypoint takes the row of the discontinuity; it
            // then becomes the last interacted waypoint, so a later insertion targets it.
            UpdateWaypoints();
            FMCScreenRenderer.Instance.ClearKeypad();
            FlightplanWaypoint.SetLastInteractedWaypoint(newWaypoint);

            // The args carry both the removed discontinuity and its replacement.
            OnWaypointInserted?.Invoke(new DiscontinuityReplacementArgs(discontinuity_wp, newWaypoint));
            return true;
        }
        else
        {
            // When both checks fail, only the pattern failure is logged.
            if (!isNewWaypointNameValidRegex)
            {
                Debug.LogError("The inserted waypoint name failed regex testing. Aborting.");
            }
            else if (!isDiscontinuity)
            {
                Debug.LogError("The intended waypoint to be replaced was NOT a discontinuity waypoint. Aborting.");
            }

            newWaypoint = null;
            return false;
        }
    }

    /// <summary>
    /// Event fired when an input is sent to a LR button.
    /// </summary>
    protected virtual void OnFMCLRInputListener(string input, FmclrButton.FmclrSide LRID, FMCInputManager.InputFlow flow)
    {
        FmclrButton.FmcFunc inputSourceChannel;

        // On the waypoint selection page, an entry on a row whose data channel is WAYPOINT_INSERT
        // goes to InsertWaypoint and stops here.
        switch (FMCController.Instance.GetCurrentPage().GetFMCPageCategory())
        {
            case FMCPage.FMCPageCategory.WAYPOINTSEL:

                inputSourceChannel = FMCScreenRenderer.Instance.GetUIReaderDataChannel(LRID);

                if (inputSourceChannel == FmclrButton.FmcFunc.WAYPOINT_INSERT)
                {
                    InsertWaypoint(input);
                    return;
                }
                break;
            default:
                break;
        }

        // On the first flight-plan page, an entry on a left row adds a user waypoint, using the
        // waypoint drawn in the row above as its reference.
        if (AppropriateContext())
        {
            FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();

            input = input.ToUpper();

            FmclrButton.FmclrSide offset_LRID = FmclrButton.FmclrSide.NULL; // L1 and the right keys have no row above


            // Maps each left row to the one above, e.g. L4 to L3; L1 and the right keys keep NULL.
            switch (LRID)
            {// T-9.1.12 MMR
                case FmclrButton.FmclrSide.L2:
                    offset_LRID = FmclrButton.FmclrSide.L1;
                    break;
                case FmclrButton.FmclrSide.L3:
                    offset_LRID = FmclrButton.FmclrSide.L2;
                    break;
                case FmclrButton.FmclrSide.L4:
                    offset_LRID = FmclrButton.FmclrSide.L3;
                    break;
                case FmclrButton.FmclrSide.L5:
                    offset_LRID = FmclrButton.FmclrSide.L4;
                    break;
                case FmclrButton.FmclrSide.L6:
                    offset_LRID = FmclrButton.FmclrSide.L5;
                    break;
                default:
                    break;
            }

            // The reference is whatever waypoint is linked to the row above after the last redraw.
            var lastWp = TryGetFlightplanWaypointFromLrid(offset_LRID);

            bool waypointExists = lastWp != null;


            if (waypointExists)
            {
                // Conditions to stop the process
                if (lastWp.GetWaypointRealName().ToUpper() == input.ToUpper()) // using position instead (non taken line)
                {
                    Debug.Log($"Waypoint {lastWp.GetWaypointRealName()} already exists. cant duplicate.");
                    return;
                }
               
            }


            bool isValidWaypointName = FlightplanWaypoint.CheckValidRegex(input);

            // Both a reference waypoint above and a valid name are required before anything is
            // added.
            bool additionTester = (waypointExists && isValidWaypointName);

            if (additionTester)
            {
                // Get Reference Waypoint's Flightplan Section. (lower element in FPL; if there's a STAR element above a enrouteElement, we want it to be from STAR flightplan)
                FlightplanSection FPL_referenceSection = lastWp.GetWaypointFlightplanSection();

                // Create new user waypoint
                FlightplanWaypoint newWaypoint = new FlightplanWaypoint(input, WaypointType.User, true);

                // Add it to the route
                route.AddWaypoint(newWaypoint, FPL_referenceSection);

                // Refresh Route display
                FMCController.Instance.RefreshFMCPage();

                // Clear keypad
                FMCScreenRenderer.Instance.ClearKeypad();

                // Log that we've done an addition
                Debug.Log("Added waypoint to new line.");
            }
            else
            {
                Debug.LogError("Error adding waypoint: no reference waypoint above.");
            }



        }
        // Logged on every call, including calls outside the flight-plan context.
        Debug.Log("Routing system listened to FMCLR input.");
    }

    #region Management
    /// <summary>
    /// Any data write, on any channel, triggers a redraw; UpdateWaypoints itself ignores calls made
    /// off the page.
    /// </summary>
    protected virtual void OnFMCDataWritten(FmclrButton.FmcFunc channel, FMCProcessedInformation info)
    {
        UpdateWaypoints();
    }

    /// <summary>
    /// Readers added through this class's LockReader; RequestUnlockReader releases only readers in
    /// this list.
    /// </summary>
    private List<FMCScreenUIElement> _slaveReaders = new List<FMCScreenUIElement>();

    /// <summary>
    /// Draws the full route when the route structure is valid, and otherwise blanks the rows and
    /// shows an error.
    /// </summary>
    protected virtual void UpdateWaypoints()
    {
        if (!OnAppropriatePage())
            return;

        // Locate the navigation route element - full flight plan available (at least at BASIC level)
        if (GlobalFlightData.Instance.GetFlightplanProfile().GetRoute().ValidRouteStructure())
        {
            CreateOrUpdateRoutePage();
            return; // We've created a page -> exit
        }
        // If we can't locate a navigation route element (no valid route available) -> clear waypoints list and throw error.
        else
        {
            CreateEmptyRoutePage();
        }
    }

    private void CreateEmptyRoutePage()
    {
        // Blanks every route-channel row with a blank main text and a dashed subtext, whether or
        // not a waypoint was linked to it.
        FMCScreenUIElement[] routeReadersInOrder = GetAppropriateWaypointReaders();

        // Clear non existing route waypoints slots
        foreach (var i in routeReadersInOrder)
        {
            i.SetMainText(" ");
            i.SetSubText("-----");
        }

        FMCScreenRenderer.Instance.ThrowFMCError("NO F-PLN FOUND.");
        Debug.Log("Cleared F-PLN waypoints page. No route found.");
    }

    private void CreateOrUpdateRoutePage()
    {
        // Links rows to route[scroller + row], writes their texts, blanks the leftover rows, then
        // pins the fixed header and footer waypoints to FP1 and FP6.
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();

        FlightplanWaypoint[] completeRoute = GlobalFlightData.Instance._flightplanProfile.GetRoute().GetCompleteRouteWaypoints();
        // Only rows whose data channel is a flight-plan route element, in renderer order; that
        // order is the row order the scroll offset counts from.
        var waypointUIReadersMap = GetAppropriateWaypointReaders();

        // Waypoint 1: Header
        SetHeaderText();

        // Rows are linked anew: a waypoint scrolled off the page keeps none
        foreach (var wp in completeRoute) wp.SetFMCReader(null);




        // Set appropriate waypoint names
        for (int i = 0; i <= waypointUIReadersMap.Length - 1; ++i)
        {
            // For example, with the index at 2, row 0 shows route waypoint 2 and row 3 shows
            // waypoint 5.
            int arrayAccesser = i + scroller;

            // Rows past the end of the route stay unlinked and are blanked by the clearing loop
            // below.
            if (arrayAccesser > completeRoute.Length - 1)
                continue;

            var waypoint = completeRoute[arrayAccesser];

            // The destination is left out of the scrolled rows while the footer is fixed, because
            // the FP6 block below draws it.
            if (waypoint.GetWaypointFlightplanSection() == FlightplanSection.Destination && fixedFooter)
                continue;
            // If the destination waypoint is not set as fixed footer -> set flightplan waypoint to final fpl waypoint slot.

            else
                waypoint.SetFMCReader(waypointUIReadersMap[i]);

  
             // Locks the row with this object as author through the row's own LockReader, not this
             // class's, so the row is not added to the slave list.
             waypoint.GetLinkedReader().LockReader(this);

            if (waypoint.IsDiscontinuity())
            {
                // A discontinuity shows only its display name as subtext; its main text is left as
                // it was.
                waypoint.GetLinkedReader().SetSubText(waypoint.GetWaypointDisplayName());
            }
            else
            {
                // Set waypoint sub-text
                int time = UnityEngine.Random.Range(30, 60);

                string subTextLeftContent = waypoint.GetWaypointRealName() + string.Format("\t   00{0}z \t      {1}", time, waypoint.GetConstraintString());

                // If it's the first waypoint, we want it not to be green always (its the closest).
                if (scroller == 0 && i == 0)
                {
                    // The top row of an unscrolled page is coloured light blue; every other drawn
                    // row is coloured green.
                    waypoint.GetLinkedReader().SetColorMain("lightblue");
                }
                else
                {
                    waypoint.GetLinkedReader().SetColorMain("green");
                }



                // On an unscrolled page the first row's main text is left unchanged instead of
                // being set to a waypoint title.
                if (scroller != 0 || i != 0) waypoint.GetLinkedReader().SetMainText(waypoint.GetWaypointTitle());


                waypoint.GetLinkedReader().SetSubText(subTextLeftContent);


            }

        }

        // A row linked to no route waypoint gets an empty subtext, which clears rows left over
        // from a longer route or a previous scroll position.
        foreach (var cReader in waypointUIReadersMap)
        {
            bool isInCroute = false;
            foreach(var routeWp in completeRoute)
            {
                if(routeWp.GetLinkedReader() == cReader)
                {
                    isInCroute = true;
                }
            }
            if (isInCroute)
                continue;

            // Waypoint doesn't match with UI -> accessor is out of index -> clear content
            cReader.SetEmptySubText();
        }

        // Waypoint 1: Header
        FMCScreenUIElement header = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.FP1);
        // Assumes a non-empty route, which the ValidRouteStructure check in UpdateWaypoints
        // precedes.
        FlightplanWaypoint w1 = route.GetCompleteRouteWaypoints()[0];
        if (fixedHeader)
        {
            // (EOBT is only visible on INIT A/INIT B/OFFSET pages : post brief) (Flight Management Flightplan Section)
            header.SetColorMain("lightblue");
            header.SetSubText(w1.GetWaypointRealName() + "\t1234z\t00.0\t00.0");

            w1.SetFMCReader(header);
        }



        // Waypoint 6 (Fixed footer): Destination
        FMCScreenUIElement footer = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.FP6);
        // The destination is taken as the last waypoint of the complete route.
        FlightplanWaypoint w6 = route.GetCompleteRouteWaypoints()[route.GetCompleteRouteWaypoints().Length - 1];
        if (fixedFooter)
        {
            footer.SetMainText(" DEST\tTIME\tDIST\tEFOB");
            footer.SetColorMain("lightblue");
            footer.SetSubText(w6.GetWaypointRealName() + "\t1234z\t00.0\t00.0");

            w6.SetFMCReader(footer);
        }



        // Unlink other waypoints from the fixed header/footer slots
        foreach (var wp in route.GetCompleteRouteWaypoints())
        {
            if (wp == w1 || wp == w6)
                continue;


            if (wp.GetLinkedReader() == header && fixedHeader)
            {
                wp.SetFMCReader(null);
            }
            else if (wp.GetLinkedReader() == footer && fixedFooter)
            {
                wp.SetFMCReader(null);
            }
        }


        Debug.Log("Successfully built flight plan route page.");
    }
    protected void SetHeaderText()
    {
        // Column headings appear only when the page is unscrolled; otherwise the top row's main
        // text is blanked.
        TopReader().SetMainText(scroller == 0 ? "\t    UTC\t       SPD/ALT" : " ");
    }
    /// <summary>
    /// Called on the page load event.
    /// </summary>
    /// <param name="page">The new loaded page.</param>
    protected virtual void FMCPageLoadListener(FMCPage page)
    {
        // Each time the first page loads, the input flow becomes WAYPOINT and the scroll index is
        // clamped to the current route, e.g. an index of 5 becomes 2 when the maximum has dropped
        // to 2.
        if(OnAppropriatePage())
        {// soft key menu
            FMCInputManager.SetInputFlow(FMCInputManager.InputFlow.WAYPOINT);
            if(scroller != 0)
            {
                if (scroller > GetMaxScrollIndex())
                {
                    scroller = GetMaxScrollIndex();
                }
                else if (scroller < GetMinScrollIndex())
                {
                    scroller = GetMinScrollIndex();
                }
            }
        }


        // Runs on every page load; UpdateWaypoints returns early unless the first flight-plan page
        // is showing.
        UpdateWaypoints();
    }
    #endregion
    public void LockReader(FMCScreenUIElement reader)
    {
        // A reader already locked by this object is left as it is; one locked by another author
        // must unlock first, or it is not taken.
        if (reader.ReaderLocked())
        {
            if (reader.GetReaderLockAuthor() == this)
            { return; }

            if (!reader.TryUnlockReader()) // will always return true on default generic interface implementation
            {
                Debug.LogError("Trying to unlock reader failed. Aborting adding as slave reader.");
                return;
            }
        }
        _slaveReaders.Add(reader);
        reader.LockReader(this);
        Debug.Log("Added slave reader successfully.");
    }

    public FMCScreenUIElement[] GetLockedReaders()
    {
        // Returns a copy, so changes to the array do not touch the slave list.
        return _slaveReaders.ToArray();
    }
    /// <summary>
    /// Help method.
    /// </summary>
    protected FMCScreenUIElement[] GetAppropriateWaypointReaders()
    {
        // Null readers are skipped and the renderer order is kept.
        List<FMCScreenUIElement> readers = FMCScreenRenderer.Instance.GetButtonUIReaders().ToList();
        List<FMCScreenUIElement> takenReaders = new List<FMCScreenUIElement>();
        for (int i = 0; i <= readers.Count - 1; i++)
        {
            if (readers[i] != null)
            {
                if (FMCPageElement.IsFlightPlanRouteElement(readers[i].GetDataChannel()))
                {
                    takenReaders.Add(readers[i]);
                }
            }
        }
        takenReaders.TrimExcess();


        return takenReaders.ToArray();
    }


    #region Additions & Discontinuities
    protected virtual void InsertWaypoint(string input)
    {
        // The airport pattern is tested first, so a text matching both patterns becomes an Airport
        // waypoint; both patterns are unanchored.
        input = input.ToUpper();

        bool isAirport = Regex.IsMatch(input, FMCRegex.GetAirportRegex());
        bool isNavaid = Regex.IsMatch(input, FMCRegex.GetVORRegex());

        bool isAirportOrNavaid = isAirport || isNavaid;

        if (!isAirportOrNavaid)
        {
            Debug.LogError("Can not insert " + input + " as waypoint: invalid Airport/NAVAID format.");
            return;
        }

        WaypointType type = WaypointType.Undefined;
        if (isAirport)
        {
            type = WaypointType.Airport;
        }
        else if (isNavaid)
        {
            type = WaypointType.Vordme;
        }


        FlightplanWaypoint wpt = new FlightplanWaypoint(input, type, true);
        // The section we should assign will be the same as the last waypoint interacted.
        wpt.SetWaypointFlightplanSection(FlightplanWaypoint.GetLastInteractedWaypoint().GetWaypointFlightplanSection());

        // Insert at the last waypoint that we have interacted with.
        InsertWaypoint(wpt, null);
    }
    /// <summary>
    /// This method is meant to be called when needing to manualy insert a waypoint in-flight.
    /// It will insert the waypoint in the Flightplan at the last interacted waypoint waypoint (in flightplan page).
    /// </summary>
    /// <param name="wpt"></param>
    protected virtual void InsertWaypoint(FlightplanWaypoint wpt, FlightplanWaypoint customTarget = null)
    {
        // With no explicit target, the last interacted waypoint is used, and its section decides
        // where the insertion goes.
        if (customTarget == null)
        {
            customTarget = FlightplanWaypoint.GetLastInteractedWaypoint();
            Debug.Log("Waypoint insertion system appointed {} as insertion target.");
        }


        // and its the Flightplan Section where the appointed waypoint belongs to (Origin, SID, Enroute, STAR, Approach-to-destination)
        FlightplanSection insertionSection = customTarget.GetWaypointFlightplanSection();
        FlightplanRoute route = FMCFlightplan.instance.GetRoute();
        bool insertionTester = false;

        switch (insertionSection)
        {
            // For an Origin target, the waypoint goes before the first departure waypoint, else
            // before the first enroute waypoint, else it is appended to an empty enroute list;
            // offset -1 is the right-above case the comments describe.
            case FlightplanSection.Origin:
                // If there's already a DEP waypoint -> right above.
                if (route.GetDepartureProcedureData().GetAllWaypoints().Length != 0)
                {
                    route.GetDepartureProcedureData().InsertWaypoint(wpt, route.GetDepartureProcedureData().GetAllWaypoints()[0], -1);

                }
                // Else -> maybe there's already an enroute point -> insert right above
                else
                {
                    if (route.GetEnrouteData().GetAllWaypoints().Length != 0)
                    {
                        route.GetEnrouteData().InsertWaypoint(wpt, route.GetEnrouteData().GetAllWaypoints()[0], -1);
                    }
                    else
                    {
                        route.GetEnrouteData().AddWaypoint(wpt);
                    }
                }
                insertionTester = true;
                break;

            // SID, Enroute and STAR targets insert into their own procedure data with offset 0
            // relative to the target.
            case FlightplanSection.SID:
                route.GetDepartureProcedureData().InsertWaypoint(wpt, customTarget, 0);
                insertionTester = true;
                break;

            case FlightplanSection.Enroute:
                route.GetEnrouteData().InsertWaypoint(wpt, customTarget, 0);
                insertionTester = true;
                break;

            case FlightplanSection.STAR:
                route.GetArrivalProcedureData().InsertWaypoint(wpt, customTarget, 0);
                insertionTester = true;
                break;
            case FlightplanSection.Approach:
                // Any section other than Origin, SID, Enroute, STAR and Approach leaves
                // insertionTester false and ends in the message below.
                throw new NotImplementedException("Approach section of PF not yet implemented.");
            default:
                break;
        }

        if(insertionTester)
        {
            // refreshes
            FMCController.Instance.LoadFMCPage(FMCController.Instance.GetPreviousPage(), true);

            // Communicate insertion
            WaypointInsertionArgs args = new WaypointInsertionArgs(wpt);

            OnWaypointInserted?.Invoke(args);

            // Clear keypad
            FMCScreenRenderer.Instance.ClearKeypad();
            Debug.Log("Inserted waypoint " + wpt.GetWaypointRealName() + " at section: " + insertionSection.ToString());
        }
        else
        {
            // Shown for every section that was not handled, such as the destination.
            FMCScreenRenderer.Instance.ThrowFMCMessage("CANT INSERT AFTER DESTINATION.");
            Debug.Log("Failed insertion for waypoint " + wpt.GetWaypointRealName() + " at section: " + insertionSection.ToString());
        }

       

    }



   
    #endregion

   

    #region Locking
    /// <summary>
    /// Grants the request unless the reader is in the slave list while the first flight-plan page
    /// is showing; an owned reader off the page is unlocked and removed, and a reader not owned is
    /// accepted without changes.
    /// </summary>
    public bool RequestUnlockReader(FMCScreenUIElement reader)
    {
        bool PageTypeTester = FMCController.Instance.GetCurrentPage().GetFMCPageCategory() == FMCPage.FMCPageCategory.F_PLN;
        bool PageNumberTester = FMCScreenRenderer.GetPageNumber() == 1;

        // Reference: 1. CDU Management MMR v1.1 (page 21 to 25)
        bool FinalPageTester = !(PageTypeTester && PageNumberTester);

        bool FinalTesterAction = FinalPageTester || !_slaveReaders.Contains(reader);

        if (_slaveReaders.Contains(reader))
        {
            if (FinalPageTester)
            {
                reader.UnlockAsAuthor(this);
                Debug.LogWarning(GetUnlockMessage(reader));
                _slaveReaders.Remove(reader);
            }
            else
            {
                Debug.LogWarning(GetLockMessage(reader));
            }

        }


        if (FinalTesterAction)
        {
            Debug.Log($"{this} Accepted unlocking reader.");
        }
        else
        {
            Debug.Log($"{this} Rejected unlocking reader.");
        }

        return FinalTesterAction;
    }

    public bool RequestModifyReaderSubtext(FMCScreenUIElement reader, string value)
    {
        // Always refuses, so a row locked by this author never has its subtext changed on request.
        return false;
    }
    public string GetUnlockMessage(FMCScreenUIElement reader)
    {
        // Names the reader by its button side, for example L3.
        return string.Format("Unlocked reader {0} by {1}", reader.ButtonLRSide.ToString(), this.ToString());
    }
    public string GetLockMessage(FMCScreenUIElement reader)
    {
        return string.Format("Denied to unlock {0} by {1} - conditions not met.", reader, this.ToString());
    }

    public int GetLockGameTime()
    {
        throw new NotImplementedException();
    }

    #endregion
}
