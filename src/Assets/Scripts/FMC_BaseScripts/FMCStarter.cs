/*
 * Runs the FMC power cycle as static state backed by one scene instance. Start subscribes to the
 * airport and runway caching events and to the quickbar start button, and each caching callback
 * sets a flag and updates the loading text. While the state is ColdAndDark, Update checks both
 * flags every frame. Once both are set, it switches to Running, which swaps the splash canvas for
 * the main canvas and raises OnFMCReady. PowerOffFMC resets the data, clears the flags and returns
 * to ColdAndDark.
 */
using UnityEngine;
using TMPro;
using System;

public class FMCStarter : MonoBehaviour
{
    private static FMCStarter instance = null;

    // </> Fields:

    // States
    public static event Action OnFMCLaunchStart = null;
    public static event Action OnFMCShutdown = null;
    public static event Action OnFMCReady = null;
    private static StarterState state = StarterState.ColdAndDark;

    private static string _loadingString = "Awaiting Launch...";
    private static bool initiatedStartup = false;

    /// <summary>
    /// Any state other than Running takes the shutdown branch, so ColdAndDark shows the shutdown
    /// text, re-enables the splash canvas and raises OnFMCShutdown. This needs Awake to have set
    /// instance first.
    /// </summary>
    public static void SetFMCState(StarterState st)
    {
        state = st;

        if (st == StarterState.Running)
        {
            instance.SetCanvasState(StarterState.Running);
            if(OnFMCReady != null) OnFMCReady();
        }
        else
        {
            FMCScreenRenderer.Instance.GetFMCLoadingText().text = "Shutting down FMC...";
            instance.SetCanvasState(StarterState.ColdAndDark);
            if(OnFMCShutdown != null) OnFMCShutdown();
        }
    }

    /// <summary>
    /// Only resets the stored state; unlike SetFMCState, it leaves the canvases as they are and
    /// raises no event.
    /// </summary>
    public static void ResetFlagFMCReady()
    {
        state = StarterState.ColdAndDark;
    }

    public static bool GetFMCReady()
    {
        switch (state)
        {
            case StarterState.Running:
                return true;
        }
        return false;
    }

    public static void SetLoadingString(string text)
    {
        _loadingString = text;
    }

    // </Fields>

    // Unity:

    private void Awake()
    {
        instance = this;
    }

    bool _airportscached = false;
    bool _runwaysCached = false;

    private void Start()
    {
        // Subscribe to cache events for FMC startup screens.
        AirportsDB.OnAirportCachingComplete += OnAirportsCached;
        AirportsDB.OnRunwaysCachingComplete += OnRunwaysCached;

        UIQuickbarStartButton.OnQuickbarFMCStartClicked += StartFMCLaunchSequence;

        FMCScreenRenderer.Instance.GetFMCLoadingText().text = "Caching Airports...";
    }

    /// <summary>
    /// The loading text is rewritten from _loadingString every frame, so text set directly
    /// elsewhere, as in SkipLaunchScreen or SetFMCState, lasts at most until the next Update.
    /// </summary>
    private void Update()
    {
        // If state is cold + dark
        if (state == StarterState.ColdAndDark)
            SkipLaunchScreen(CheckCachingComplete());

        // Send loading string - tied up to configured status
        FMCScreenRenderer.Instance.GetFMCLoadingText().text = _loadingString;
    }

    private void OnDestroy()
    {
        AirportsDB.OnAirportCachingComplete -= OnAirportsCached;
        AirportsDB.OnRunwaysCachingComplete -= OnRunwaysCached;

        UIQuickbarStartButton.OnQuickbarFMCStartClicked -= StartFMCLaunchSequence;
    }

    /// <summary>
    /// Called when the AirportDB says 
    /// that it's done caching Airport
    /// Scriptable Objects into the game.
    /// </summary>
    protected virtual void OnAirportsCached()
    {
        _airportscached = true;
        CheckCachingComplete();

        // Whichever cache finishes second sets "Starting FMC...". For example, airports first
        // gives "Caching Runways...", and runways then gives "Starting FMC...".
        _loadingString = _runwaysCached ? "Starting FMC..." : "Caching Runways...";
    }

    /// <summary>
    /// Called when the AirportDB says 
    /// that it's done caching Runway
    /// Scriptable Objects into the game.
    /// </summary>
    protected virtual void OnRunwaysCached()
    {
        _runwaysCached = true;
        CheckCachingComplete();

        _loadingString = _airportscached ? "Starting FMC..." : "Caching Airports...";
    }

    /// <summary>
    /// Whether or not caching AND db construction is complete.
    /// </summary>
    protected virtual bool CheckCachingComplete()
    {
        // Invokes OnFMCReady on each call that finds both flags set, separately from the invoke in
        // SetFMCState.
        if (_airportscached && _runwaysCached)
        {
            OnFMCReady?.Invoke();
            return true;
        }
        return false;
    }

    protected virtual void SkipLaunchScreen(bool cachingComplete)
    {
        if (cachingComplete)
        {
            FMCScreenRenderer.Instance.GetFMCLoadingText().text = "Starting FMC...";
            SetFMCState(StarterState.Running);
        }
    }

    protected virtual void SetCanvasState(StarterState _s)
    {
        switch (_s)
        {
            case StarterState.ColdAndDark:
                FMCScreenRenderer.Instance.GetFMCSplashCanvas().enabled = true;
                FMCScreenRenderer.Instance.GetFMCMainCanvas().enabled = false;
                break;

            case StarterState.Running:
                FMCScreenRenderer.Instance.GetFMCSplashCanvas().enabled = false;
                FMCScreenRenderer.Instance.GetFMCMainCanvas().enabled = true;
                break;

        }
    }

    public static void PowerOffFMC()
    {
        FMCDataLoader.ResetFMCData();
        // Off until a new launch sequence has cached again.
        instance._airportscached = instance._runwaysCached = initiatedStartup = false;
        // Because the flags are cleared first, the next Update in ColdAndDark finds caching
        // incomplete and stays on the splash screen instead of returning to Running.
        SetFMCState(StarterState.ColdAndDark);
    }

    public static void StartFMCLaunchSequence()
    {
        // Repeated start clicks are ignored until PowerOffFMC clears initiatedStartup.
        if (initiatedStartup) return;

        FMCScreenRenderer.Instance.SetScreenBrightness01(1f);
        _loadingString = "Launching SOLNETIA...";

        OnFMCLaunchStart?.Invoke();

        initiatedStartup = true;
    }

    public enum StarterState { ColdAndDark, Running }
}
