/*
 * Applies an FMCPage to the screen renderer. It sets the title, keypad font and wallpaper, resets
 * the page counter when the page asks for it, and sets font and colours on each button reader. It
 * then sets the input flow and raises OnFMCPageLoaded, which FMCScreenRenderer uses to show or
 * hide INOP. The static helpers fetch pages from FMCPagesCache and load them through
 * FMCController.Instance.LoadFMCPage. Start subscribes to waypoint-erasure and
 * discontinuity-deletion events so either one reloads the flight plan main page.
 * FMCScreenRenderer.Instance and FMCController.Instance must exist by the time Start runs.
 */
using System;
using Code.SOLNETIA_Code.FMC;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using Code.SOLNETIA_Code.Flight_Plan;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_;

public class FMCPageManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last manager to wake wins. SetReadersTextSettingsFromPage reads
    /// the default font through this rather than through its own instance.
    /// </summary>
    public static FMCPageManager instance;
    /// <summary>
    /// Awake overwrites the Inspector value with GetComponent, so an FMCController must sit on the
    /// same GameObject or this becomes null.
    /// </summary>
    [SerializeField] FMCController controller;
    [SerializeField] TMP_FontAsset defaultFMCFont;
    public bool loadSavedOnPageReady = true;
    /// <summary>
    /// Only changed through the three accessors below; nothing in this class reads it.
    /// </summary>
    private bool pageChangesMade = false;
    public void FlagPageHasChanged() { pageChangesMade = true; }
    public void ResetFlagPageHasChanged() { pageChangesMade = false; }
    public bool GetPageChangedStatus() { return pageChangesMade; }
    public TMP_FontAsset GetDefaultFont() { return defaultFMCFont; }
    /// <summary>
    /// Passed to ResetFMC in Start; false makes ResetFMC return at once.
    /// </summary>
    public bool resetFMCOnStart = true;
    /// <summary>
    /// Static, so subscribers attach without a manager reference. It fires only after title, fonts,
    /// wallpaper, readers and input flow are applied, so handlers see the finished page.
    /// </summary>
    public static event Action<FMCPage> OnFMCPageLoaded;
    #region MonoBehaviour Callbacks

    private void Awake()
    {
        instance = this;
        controller = GetComponent<FMCController>();
    }
    private void Start()
    {
        // Order in Start: hide INOP, clear the keypad (which also sets character deletion mode),
        // reset readers, then subscribe. Events raised before Start runs are not received.
        FMCScreenRenderer.Instance.DisplayINOP(false); // Disable INOP on first boot.
        FMCScreenRenderer.Instance.ClearKeypad();
        ResetFMC(resetFMCOnStart);

        FMCInitializerSystem.OnFmcInitRequestFlightDataStarted += OnFmcInitRequestStartListener;
        FMCInitializerSystem.OnFmcInitRequestFlightDataFinished += OnFmcInitRequestFinishedListener;

        // Erasing a flight plan waypoint and deleting a UI discontinuity both go to the same
        // handler.
        FlightplanRoute.OnFlightplanWaypointErased += OnWaypointErasedListener;
        FMCDeletionSystem.OnUIDiscontinuityDeleted += OnWaypointErasedListener;
    }
    /// <summary>
    /// The events are static and would keep this destroyed object referenced, so all four handlers
    /// are removed here.
    /// </summary>
    void OnDestroy()
    {
        FMCInitializerSystem.OnFmcInitRequestFlightDataStarted -= OnFmcInitRequestStartListener;
        FMCInitializerSystem.OnFmcInitRequestFlightDataFinished -= OnFmcInitRequestFinishedListener;
        FlightplanRoute.OnFlightplanWaypointErased -= OnWaypointErasedListener;
        FMCDeletionSystem.OnUIDiscontinuityDeleted -= OnWaypointErasedListener;
    }
    private void Update()
    {

    }

    #endregion

    /// <summary>
    /// Conditional on UNITY_EDITOR, so calls to this method are removed outside the editor. Page
    /// instances are cached after the elements, and every page receives the full element array.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    protected virtual void PopulateFMCPagesWithElements()
    {
        // Null-checked because this can run when no renderer exists; ThrowFMCError also sets
        // ENTIRE deletion mode.
        if (FMCScreenRenderer.Instance != null) FMCScreenRenderer.Instance.ThrowFMCError("Caching pages/elements...".ToUpper());

        FMCPageElement.CacheAllFMCPagesElements(out FMCPageElement[] fmcPageElements);
        FMCPage.CacheInstances();
        foreach (FMCPage page in FMCPage.Instances)
        {
            page.SetPageElements(fmcPageElements);
        }
    }
    [Obsolete("NEEDS REVIEW TO MAKE SURE IT WORKS WITH RECENT UPDATES.")]
    /// <summary>
    /// Resets FMC Screen Readers.
    /// </summary>
    private void ResetFMC(bool resetFMCOnStart)
    {
        if (!resetFMCOnStart) return;
        // With the maximum set to 1, any SetPageNumber call clamps to page 1 until a page
        // repopulates the count.
        FMCScreenRenderer.Instance.maxNumberOfPagesInPage = 1;
        FMCScreenUIElement[] readers = FMCScreenRenderer.Instance.GetButtonUIReaders();
        // Every reader is styled from the controller's current page, not from a page passed in.
        FMCPage _FMCpage = FMCController.Instance.GetCurrentPage();

        foreach (FMCScreenUIElement reader in readers)
        {
            reader.SetReaderFromLoadedPage();
            // Restyles every reader, not just this one, using the current page's font, size and
            // colours.
            SetReadersTextSettingsFromPage(_FMCpage);
            // Nested readers get an empty sub text; the rest are refilled from the loaded page.
            if (reader.GetIsNested())
            {
                reader.SetEmptySubText();
            }
            else
            {
                reader.SetReaderFromLoadedPage();
            }
        }

        FMCScreenRenderer.Instance.DisplayINOP(false);
    }
    /// <summary>
    /// For each reader, sets the page font size, then the page's keypad font if the page overrides
    /// it, otherwise the manager default. Main and sub colours are looked up by the reader's
    /// left/right side.
    /// </summary>
    protected virtual void SetReadersTextSettingsFromPage(FMCPage _FMCpage)
    {
        FMCScreenUIElement[] readers = FMCScreenRenderer.Instance.GetButtonUIReaders();

        foreach (FMCScreenUIElement reader in readers)
        {
            FmclrButton.FmcFunc _channel = reader.GetDataChannel();

            reader.SetReaderFontSize(_FMCpage.GetFontSize());
            if (_FMCpage.KeypadFontOverride())
            {
                reader.SetReaderFont(_FMCpage.GetKeypadFont());
            }
            else
            {
                reader.SetReaderFont(instance.GetDefaultFont());
            }
            
            reader.SetColorMain(_FMCpage.GetMainColorOfLR(reader.ButtonLRSide));
            reader.SetSubColorSub(_FMCpage.GetSubColorOfLR(reader.ButtonLRSide));

            // Renames the reader's GameObject after its data channel, so the hierarchy shows which
            // channel each reader carries.
            reader.name = _channel.ToString();
        }
    }
    /// <summary>
    /// !!!!!!! PLEASE use only with FMCController.Instance.LoadFMCPage() !!!!!!!
    /// </summary>
    /// <param name="_FMCRenderer"></param>
    /// <param name="_FMCpage"></param>
    [Obsolete("CALL THRU FMC CONTROLLER OR BUGS WILL OCCUR! DONT CALL THRU PAGE MANAGER!")]
    public virtual void LoadFMCPage(FMCScreenRenderer _FMCRenderer, FMCPage _FMCpage) // Only called by the FMC controller!!!
    {
        // Steps run in order: title, keypad font, wallpaper, optional page-count reset, reader
        // styling, input flow, then the event.
        Debug.Log("Loading FMC Page...");
        ApplyPageTitle(_FMCpage);

        _FMCRenderer.SetKeypadFont(_FMCpage.KeypadFontOverride() ? _FMCpage.GetKeypadFont() : defaultFMCFont);

        FMCScreenUIElement[] readers = _FMCRenderer.GetButtonUIReaders();

        // A null sprite makes the wallpaper image fully transparent rather than showing a stale
        // sprite.
        _FMCRenderer.SetFMCWallpaperSprite(_FMCpage.GetFMCPageSprite());

        // The maximum drops to 1 before the page repopulates its count, and the number resets to 1
        // afterwards so the counter reads against the new total. If population leaves the maximum
        // at 3, the counter reads "1/3".
        if (_FMCpage.ResetsPageCount())
        {
            _FMCRenderer.maxNumberOfPagesInPage = 1;
            _FMCpage.PopulateNumberOfAvailablePages(_FMCpage);
            FMCScreenRenderer.ResetPageNumber();
            Debug.Log("Populated FMC page numbers.");
        }

        // When the page does not reset the count, the number and maximum from the previous page
        // carry over.
        Debug.Log($"This page has {_FMCRenderer.maxNumberOfPagesInPage} total pages.");

        foreach (FMCScreenUIElement reader in readers)
        {
            reader.SetReaderFromLoadedPage();
            SetReadersTextSettingsFromPage(_FMCpage);
            if (reader.GetIsNested())
            {
                reader.SetEmptySubText();
            }
            else
            {
                reader.SetReaderFromLoadedPage();
            }
        }

        // Set after the readers are styled and before the event, so listeners see the new flow.
        FMCInputManager.SetInputFlow(_FMCpage.GetInputFlow());

        // Call event after applying base page properties
        OnFMCPageLoaded?.Invoke(_FMCpage);

        Debug.Log("Loading FMC Page Done.");
    }
    /// <summary>
    /// Builds a rich-text title. With title "RTE", main colour "#FFF", channel value "KJFK", sub
    /// colour "#0F0" and brackets "()", the result is "&lt;color=#FFF&gt;RTE&lt;/color&gt;
    /// (&lt;color=#0F0&gt;KJFK&lt;/color&gt;)". Without brackets there is no parenthesis; without a
    /// feeder channel only the first coloured part remains.
    /// </summary>
    protected virtual void ApplyPageTitle(FMCPage _FMCpage)
    {
        // Writes to the controller's renderer, not the renderer passed to LoadFMCPage.
        TextMeshProUGUI title = FMCController.Instance.GetFMCRenderer().GetPageTitleText();
        title.text = _FMCpage.GetPageTitle();
        title.text = title.text.Insert(0, "<color=" + _FMCpage.GetTitleMainColor() + ">");
        title.text += "</color>";
        if (_FMCpage.FedByChannel())
        {
            FmclrButton.FmcFunc _chnl = _FMCpage.GetTitleFeederChannel();
            string titleText = GlobalFlightData.Instance._flightplanProfile.GetDataString(_chnl);
            titleText = titleText.Insert(0, "<color=" + _FMCpage.GetTitleSubColor() + ">");
            titleText += "</color>";
            if (_FMCpage.GetIsBracketed())
            {
                // GetBracketsForm must hold at least two characters: the first opens and the
                // second closes.
                char bracket1 = _FMCpage.GetBracketsForm()[0];
                char bracket2 = _FMCpage.GetBracketsForm()[1];
                string full = $"{bracket1.ToString()}{titleText}{bracket2.ToString()}";
                title.text = title.text + " " + full;
            }
            else title.text = title.text + " " + titleText;
        }
        Debug.Log("Applied FMC Page Title for " + _FMCpage.GetPageTitle() + "...");
    }
    /// <summary>
    /// Only used when loading the route selection page.
    /// </summary>
    /// <param name="dep">Departure ICAO</param>
    /// <param name="arr">Arrival ICAO</param>
    public static void LoadRouteSelectionPage(string dep, string arr)
    {
        Debug.Log($"ROUTESEL INFO: {dep} :: {arr}"); 
        // If the cache has no route selection page, nothing is loaded or logged.
        FMCPage routeselpage = FMCPagesCache.GetRouteSelPage();

        if (routeselpage != null)
        {
            routeselpage.SetPageTitle($"{dep} / {arr}");
            FMCController.Instance.LoadFMCPage(routeselpage, false);

            // Written after LoadFMCPage has applied the page title, so this unspaced "DEP/ARR"
            // text without colour tags is what stays on screen.
            FMCScreenRenderer.Instance.GetPageTitleText().text = dep + "/" + arr;
            // Lookups return null when no reader has that side.
            FMCScreenUIElement leftone = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmclrSide.L1);
            FMCScreenUIElement lefttwo = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmclrSide.L2);
            FMCScreenUIElement leftthree = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmclrSide.L3);
            FMCScreenUIElement rightone = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmclrSide.R1);
            FMCScreenUIElement righttwo = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmclrSide.R2);
            FMCScreenUIElement rightthree = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmclrSide.R3);

            // Each sub text joins departure and arrival codes with a two-digit index: "KJFK" and
            // "KLAX" give "KJFKKLAX01", then a tab and fixed text.
            leftone.SetSubTextAndClearKeypad($"{dep}{arr}01\t SV138");
            lefttwo.SetSubTextAndClearKeypad($"{dep}{arr}02\t SV42");
            leftthree.SetSubTextAndClearKeypad($"{dep}{arr}03\t SV26");

            Debug.Log("Loaded route selection page.");
        }
    }
    public static void LoadWaypointSelectionPage(string wp_name, string wp_data)
    {
        // Refuses to switch pages while a deletion is pending, so the pending deletion is left in
        // place.
        if (FMCDeletionSystem.GetAwaitingDeletion() == true)
        {
            Debug.Log("Can not load waypoint selection page: deletion system awaiting action.");
            return;
        }
        FMCPage wpdatapage = FMCPagesCache.GetWaypointDataPage();
        wpdatapage.SetPageTitle(wp_name);
        // A null wp_data becomes an empty subtitle.
        wpdatapage.SetTitleSubtext((wp_data != null ? wp_data : ""));
        FMCController.Instance.LoadFMCPage(wpdatapage, false);
        Debug.Log("Loaded selected waypoint page.");
    }
    protected virtual void OnWaypointErasedListener(FlightplanWaypoint wpt)
    {
        // Ignores which waypoint was erased and always returns to the flight plan main page.
        FMCController.Instance.LoadFMCPage(FMCPagesCache.GetFlightplanMainPage(),true);
    }
    public void OnFmcInitRequestStartListener()
    {
        
    }
    public void OnFmcInitRequestFinishedListener()
    {
        
    }
}
