/*
 * Loads world airport and runway lists from JSON on background threads into static caches, then
 * answers FMC query requests against those caches and reports the outcome through static events.
 * Start hooks the FMC launch event and starts both loads. ParseAndCacheFMCData swaps in the new
 * list and raises a completion event; the airport completion listener then rebuilds the "OE"
 * subset. VerifyData only runs a query once the matching cache is non-empty, otherwise it
 * (re)starts the loader. RunQuery normalizes the strings and dispatches to the airport or runway
 * search, and both searches check earlier matches before the full lists. The request, settings,
 * result, region-asset and navaid data types used by this flow sit alongside.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq; // Ensure you have the correct using directive

/// <summary>
/// A Unity component acting as the IFMCQuerier for airport and runway data. Every cache and event
/// is static, so all instances share them; only the Instance pointer and the folder-name fields
/// belong to a component.
/// </summary>
public class AirportsDB : MonoBehaviour, IFMCQuerier
{
    #region Singleton Object
    /// <summary>
    /// Assigned in Awake, so the AirportsDB that woke last wins; Start reaches the caching entry
    /// point through it.
    /// </summary>
    public static AirportsDB Instance;
    #endregion

    #region Serialzed Fields
    /// <summary>
    /// Passed to the JSON reader and also compared in ParseAndCacheFMCData to choose the wrapper
    /// type, so it must differ from runwaysJSFolderName or both files would be treated alike.
    /// </summary>
    [SerializeField] readonly string airportsJSFolderName = "Airports";
    /// <summary>
    /// Counterpart of the airports folder name; equality with it routes a parsed file into the
    /// runway cache.
    /// </summary>
    [SerializeField] readonly string runwaysJSFolderName = "Runways";
    #endregion

    #region Private Preserved Fields
    /// <summary>
    /// Replaced as a whole by ParseAndCacheFMCData rather than appended to, so a reload does not
    /// duplicate entries; Count &gt; 0 is what VerifyData treats as "airports ready".
    /// </summary>
    private static List<AirportJSON> _worldAirports = new(); // Preserved here for caching.
    /// <summary>
    /// Subset whose idents start with "OE", rebuilt by OnAirportsCachingCompleteListener after each
    /// airport load; empty until then.
    /// </summary>
    private static List<AirportJSON> _saudiAirports = new(); // Preserved here for caching.
    /// <summary>
    /// Runway cache, replaced as a whole like the airports; Count &gt; 0 gates runway queries in
    /// VerifyData.
    /// </summary>
    private static List<RunwayJS> _worldRunways = new();     // Preserved here for caching.
    /// <summary>
    /// Airports matched by earlier queries, scanned before the category sample in RunAirportQuery;
    /// every match appends, duplicates included.
    /// </summary>
    private static List<AirportJSON>                      _airportsSearchHistory = new();
    /// <summary>
    /// Runways matched earlier, including synthesized reciprocals, scanned before _worldRunways; an
    /// entry is added only if List.Contains does not already find it.
    /// </summary>
    private static List<RunwayJS>                          _RWYSearchHistory = new();
    public static bool ThreadflagAirportCachingFinished = false;
    /// <summary>
    /// Handles kept so VerifyData can tell whether a load is running, not yet started, or finished
    /// and in need of a fresh Thread.
    /// </summary>
    public static Thread _airportCachingThread;
    public static Thread _runwaysCachingThread;
    /// <summary>
    /// Holds the last request's own string array, which RunQuery then cleans and upper-cases in
    /// place.
    /// </summary>
    private static string[] _queriedStrings = new string[0];
    /// <summary>
    /// Copy of the slot array from the last airport query in which every string was resolved.
    /// </summary>
    private static AirportJSON[] _lastQueriedAirports = new AirportJSON[0];
    private static RunwayJS[] _lastQueriedRunways = new RunwayJS[0];
    #endregion

    // FMC Data from Airport/Runway Databases

    public static bool CheckValidICAO(string icao)
    {
        // IsMatch accepts a match anywhere in the input unless the FMCRegex pattern is anchored
        // itself, unlike the explicit ^...$ wrapping used in GetWorldAirportsFiltered; a null icao
        // throws.
        return Regex.IsMatch(icao, FMCRegex.GetAirportRegex());
    }

    /* ------------------- World Airports Properties -------------------*/
    
    public static AirportJSON[] GetWorldAirports() => _worldAirports.ToArray();
    
    /// <summary>
    /// Keeps entries whose ident fully matches the airport pattern, and, when asked, whose first
    /// two characters equal the initials and whose name contains "international airport" in any
    /// case. Example: initials "oe" become "OE", keeping "OEJN" and dropping "OJAI". A non-empty
    /// initials2 needs at least two characters, and so does each ident then checked.
    /// </summary>
    public static AirportJSON[] GetWorldAirportsFiltered(List<AirportJSON> collection, bool intlOnly = false, string initials2 = "")
    {
        // Temp collection.
        List<AirportJSON> _subCollection = new ();
        // Only the initials are normalized; ident characters are compared as stored, so a
        // lowercase ident never matches the upper-cased initials.
        initials2 = initials2.ToUpper();
        initials2 = FMCStringUtility.CleanString(initials2);

        // Each check narrows isValidICAO with &=, so an entry must pass every test that is
        // switched on.
        foreach (var _value in collection)
        {
            // Check if ICAO code is valid
            bool isValidICAO = Regex.IsMatch(_value.ident.ToUpper(), "^" + FMCRegex._airportRegex + "$");
            
            // If initials are provided, check if the ICAO code starts with the given initials
            if (initials2 != "") isValidICAO &= _value.ident[0] == initials2[0] && _value.ident[1] == initials2[1];

            // If only international airports are needed, check if the name contains "International Airport"
            if (intlOnly) isValidICAO &= _value.name.ToLower().Contains("international airport");
            
            // Assign to list
            if (isValidICAO)
            {
                _subCollection.Add(_value);
            }
        }
        
        return _subCollection.ToArray();
    }

    /// <summary>
    /// Draws from a snapshot of the whole world cache; returns null while the cache is still empty,
    /// because Any is false on an empty pool.
    /// </summary>
    public static AirportJSON GetRandomAirport() => GetRandomAirport(GetWorldAirports());

    /// <summary>
    /// The pool comes from CategorizedAirportGroup with "OE" initials, not from the _saudiAirports
    /// cache.
    /// </summary>
    public static AirportJSON GetRandomSaudiAirport() => GetRandomAirport(CategorizedAirportGroup.GetCategorizedAirportsWithInitials(new string[] { "OE" }).ToArray());

    /// <summary>
    /// Returns null unless at least one ident in the pool matches the airport pattern, which
    /// guarantees that the retry recursion can end. Random.Range with ints excludes the upper
    /// bound, so every index is possible. The expected number of draws is the pool size divided by
    /// the count of valid entries: for example, 10 entries with 2 valid average 5 draws. The pool
    /// itself must not be null.
    /// </summary>
    public static AirportJSON GetRandomAirport(AirportJSON[] pool)
    {
        Debug.Log("Getting random airport...");
        if (!pool.Any(a => Regex.IsMatch(a.ident.ToUpper(), FMCRegex.GetAirportRegex().ToUpper()))) return null;

        int randomIndex = UnityEngine.Random.Range(0, pool.Length);
        AirportJSON randomAirport = pool[randomIndex];

        if (!Regex.IsMatch(randomAirport.ident.ToUpper(), FMCRegex.GetAirportRegex().ToUpper()))
        {
            return GetRandomAirport(pool);
        }

        Debug.Log("Found random airport: " + randomAirport.ident);
        return randomAirport;
    }

    /// <summary>
    /// Returns the cached list object itself, so changes made by a caller alter the shared cache.
    /// </summary>
    public static List<AirportJSON> GetAllSaudiAirports() => _saudiAirports;

    /// <summary>
    /// Builds a new list on each call from the "OE" subset, keeping names that contain
    /// "international airport" in any case; it is empty until the airport-completion listener has
    /// run.
    /// </summary>
    public static List<AirportJSON> GetAllInternationalSaudiAirports()
    {
        List<AirportJSON> airports = _saudiAirports;
        List<AirportJSON> filteredAirports = new();
        foreach (var _airport in airports)
        {
            if (_airport.name.ToLower().Contains("international airport"))
            {
                filteredAirports.Add(_airport);
            }
        }
        return filteredAirports;
    }

    /* ------------------- World Runways Properties -------------------*/

    public static RunwayJS[] GetWorldRunways() => _worldRunways.ToArray();

    /* ------------------- Single Airport Properties -------------------*/
    public static AirportJSON GetAirport(string AirportIcaoOrName)
    {
        // Upper-cases and cleans the input, then requires the airport pattern to match somewhere
        // in it, logging an error and returning null otherwise. After that it scans a snapshot for
        // an ident that upper-cases to exactly the input, so only idents are matched. Example:
        // "oejn" becomes "OEJN" and returns that entry, or null if it is not cached.
        AirportIcaoOrName = AirportIcaoOrName.ToUpper();
        AirportIcaoOrName = FMCStringUtility.CleanString(AirportIcaoOrName);

        var matchInfo = Regex.Match(AirportIcaoOrName, FMCRegex._airportRegex);
        bool foundFormat = matchInfo.Success;
        if (!foundFormat)
        {
            Debug.LogError("Provided incorrectly formatted ICAO code (" + AirportIcaoOrName + ").");
            return null;
        }
        foreach (AirportJSON airport in GetWorldAirports())
        {
            if (airport.ident.ToUpper() == AirportIcaoOrName)
            {
                return airport;
            }
        }
        return null;
    }

    #region Delegates and Events

    /// <summary>
    /// Raised by _AnnounceSearchSuccessful for every query; being static, each subscriber sees
    /// every result and must pick out its own request.
    /// </summary>
    public static event Action<FMCQueryResult> OnFMCQuerySuccess;
    /// <summary>
    /// Raised with the original request when a query ends without success; dropped requests and
    /// runway support-string errors raise nothing.
    /// </summary>
    public static event Action<FMCQueryRequest> OnFMCQueryFailure;

    /// <summary>
    /// Invoked at the end of ParseAndCacheFMCData on the caching thread and again by the completion
    /// callback handed to FMCThreadRelay, so handlers should tolerate being called more than once
    /// per load.
    /// </summary>
    public static event Action OnAirportCachingComplete;
    public static event Action OnRunwaysCachingComplete;

    /// <summary>
    /// Raised for each individual airport match, before it is known whether the whole query
    /// succeeds.
    /// </summary>
    public static event Action<AirportJSON> OnSearchedAirportFound;
    #endregion

    /// <summary>
    /// Runs on a caching thread. It reads the file text through FMCStringUtility, parses it into a
    /// JObject, and maps it onto the wrapper type chosen by the folder name. If the mapping yields
    /// a wrapper, the matching static list is replaced and the completion event is raised; a null
    /// wrapper leaves the old cache in place.
    /// </summary>
    void ParseAndCacheFMCData(string jsonRootFolderName, string jsonFileName)
    {
        string jsonText = FMCStringUtility.ReadFMCDataJson(jsonRootFolderName, jsonFileName);

        JObject jsonObject = JObject.Parse(jsonText);
        // Any folder name other than the two configured ones still parses the file but caches
        // nothing.
        if(jsonRootFolderName == airportsJSFolderName)
        {
            var wrapper = jsonObject.ToObject<AirportsJSWrapper>();

            if (wrapper != null)
            {
                _worldAirports = wrapper.airports;

                OnAirportCachingComplete?.Invoke();

                Debug.Log("Cached " + _worldAirports.Count + " airports from world list.");
            }
        }else if(jsonRootFolderName == runwaysJSFolderName){
            var wrapper = jsonObject.ToObject<RunwaysJSWrapper>();
            if (wrapper != null)
            {
                _worldRunways = wrapper.Runways;

                OnRunwaysCachingComplete?.Invoke();

                Debug.Log("Cached " + _worldRunways.Count + " runways from world runways list.");
            }
        }
    }

    /// <summary>
    /// The two loads run on separate threads with no ordering between them, so airport and runway
    /// completion can arrive in either order.
    /// </summary>
    void StartCachingAirportsAndRunways()
    {
        Debug.Log("Starting airport/runway caching sequences...");
        StartCachingAirports();
        StartCachingRunways();
    }

    /// <summary>
    /// Creates a new Thread on every call and overwrites the static handle, because a finished
    /// Thread cannot be started again; the thread and a completion callback go to FMCThreadRelay.
    /// </summary>
    void StartCachingAirports()
    {
        // Cache airports json on game launch.
        _airportCachingThread = new Thread(() => ParseAndCacheFMCData(airportsJSFolderName, "World_airports.json"));
        _airportCachingThread.Name = "Airports Caching Thread";
        FMCThreadRelay.EnlistAndStartThread(_airportCachingThread, ()=>{ OnAirportCachingComplete?.Invoke(); });
    }

    /// <summary>
    /// Mirror of StartCachingAirports for the runway file and handle.
    /// </summary>
    void StartCachingRunways()
    {
        // Cache runways json on game launch.
        _runwaysCachingThread = new Thread(() => ParseAndCacheFMCData(runwaysJSFolderName, "Runways.json"));
        _runwaysCachingThread.Name = "Runways Caching Thread";
        FMCThreadRelay.EnlistAndStartThread(_runwaysCachingThread, ()=>{ OnRunwaysCachingComplete?.Invoke(); });
    }    

    /* ------------------- | Unity Event Functions | ------------------- */
    #region Unity Event Functions
    void Awake()
    {
        // Must run before Start, which calls through Instance.
        Instance = this;
    }

    /// <summary>
    /// Subscribing to OnFMCLaunchStart makes every FMC launch reload both files, and the direct
    /// call loads them once right away. The "OE" subset listener is attached after the threads are
    /// started.
    /// </summary>
    void Start()
    {
        FMCStarter.OnFMCLaunchStart += StartCachingAirportsAndRunways;
        // Goes through Instance rather than this; the two are the same unless another AirportsDB
        // woke after this one.
        Instance.StartCachingAirportsAndRunways();

        OnAirportCachingComplete += OnAirportsCachingCompleteListener;
    }

    /// <summary>
    /// Detaches from the static events so they stop calling into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        FMCStarter.OnFMCLaunchStart -= StartCachingAirportsAndRunways;
        OnAirportCachingComplete -= OnAirportsCachingCompleteListener;
    }
    #endregion

    /// <summary>
    /// Rebuilds the "OE" subset from a fresh snapshot using the anchored ident filter; it runs on
    /// whichever thread raises OnAirportCachingComplete.
    /// </summary>
    protected virtual void OnAirportsCachingCompleteListener()
    {
        _saudiAirports = GetWorldAirportsFiltered(GetWorldAirports().ToList(), false, "OE").ToList();
    }

    /// <summary>
    /// Entry point for queries. A request with no caller is rejected before anything is logged or
    /// raised. For Airport and RWY requests the matching search runs synchronously once its cache
    /// has entries. Otherwise loading is started if needed and the request is dropped without a
    /// success or failure event, so callers must resend it. Other query types do nothing beyond
    /// logging.
    /// </summary>
    public void VerifyData(FMCQueryRequest request)
    {
        if (request.caller == null)
        {
            Debug.LogError("Sent a request with no receiver assigned. aborting.");
            return;
        }
        Debug.Log($"Received request for: {request.queriedStrings.Length} strings, support string:" +
                  $" {request.supportString} ({request.supportDataType})");
        foreach (var str in request.queriedStrings)
        {
            Debug.Log("->" + str + " Channel: " + request.settings.channel);
        }
        if (request.settings._queryType == FMCQuerySettings.QueryType.Airport)
        {
            if (_worldAirports.Count > 0)
            {
                // Stores the request's own array, which RunQuery then modifies in place, so
                // request.queriedStrings ends up cleaned and upper-cased.
                _queriedStrings = request.queriedStrings;
                FMCStarter.SetLoadingString("Caching Airports...");
                RunQuery(request, _queriedStrings);
            }
            else
            {
                // Skips this step while a load is alive. A null or Stopped thread gets a brand-new
                // Thread, since Thread.Start on a finished thread throws ThreadStateException; an
                // Unstarted one is simply started.
                if (_airportCachingThread == null || !_airportCachingThread.IsAlive)
                {
                    if (_airportCachingThread == null || _airportCachingThread.ThreadState.HasFlag(ThreadState.Stopped))
                    {
                        StartCachingAirports();
                    }
                    else
                    {
                        _airportCachingThread?.Start();
                    }
                }
                Debug.Log("Please wait for the airports caching process to finish before searching.");
            }
        }
        else if (request.settings._queryType == FMCQuerySettings.QueryType.RWY)
        {
            if (_worldRunways.Count > 0)
            {
                _queriedStrings = request.queriedStrings;
                FMCStarter.SetLoadingString("Caching Runways...");
                RunQuery(request, _queriedStrings);
            }
            else
            {
                // Same restart rule as for airports, applied to the runway thread.
                if (_runwaysCachingThread == null || !_runwaysCachingThread.IsAlive)
                {
                    if (_runwaysCachingThread == null || _runwaysCachingThread.ThreadState.HasFlag(ThreadState.Stopped))
                    {
                        StartCachingRunways();
                    }
                    else
                    {
                        _runwaysCachingThread?.Start();
                    }
                }
                Debug.Log("Please wait for the runways caching process to finish before searching.");
            }
        }
    }

    /// <summary>
    /// Trims each string, removes zero-width spaces and upper-cases it in place before dispatching;
    /// a null entry passes through CleanString and then throws at ToUpper, so entries must be
    /// non-null. Query types other than Airport and RWY are ignored here.
    /// </summary>
    void RunQuery(FMCQueryRequest request, params string[] _strings)
    {
        for (int i = 0; i <= _strings.Length - 1; i++)
        {
            _strings[i] = CleanString(_strings[i]);
            _strings[i] = _strings[i].ToUpper();
        }
        switch (request.settings._queryType)
        {
            case FMCQuerySettings.QueryType.Airport:
                RunAirportQuery(request, _strings);
                break;
            case FMCQuerySettings.QueryType.RWY:
                RunRunwayQuery(request, _strings);
                break;
        }
    }

    /// <summary>
    /// Fills one result slot per query string, in query order. Candidates are the search history
    /// followed by the category sample for those strings. A slot is filled by the first candidate
    /// whose ident equals its string exactly; the first character is checked first and the airport
    /// pattern must also match. Success is announced once every slot is filled; otherwise failure
    /// is announced, even if some slots matched. Example: ["OEJN","OERK"] announces [OEJN, OERK]. A
    /// repeated code such as ["OEJN","OEJN"] lets one candidate fill both slots.
    /// </summary>
    protected virtual void RunAirportQuery(FMCQueryRequest request, params string[] _strings)
    {
        bool foundValue = false;
        AirportJSON[] queriedAirports = new AirportJSON[_strings.Length];
        List<AirportJSON> searchHistory = AirportsDB._airportsSearchHistory;
        // CategorizedAirportGroup provides the candidate pool for these strings, so the world
        // cache is not scanned directly here.
        List<AirportJSON> searchSample = CategorizedAirportGroup.GetCategorizedAirportsWithInitials(_strings);

        List<AirportJSON> joinedSearchCollection = new List<AirportJSON>();
        joinedSearchCollection.AddRange(searchHistory);
        joinedSearchCollection.AddRange(searchSample);

        AirportJSON lastMatchingIdentAirport = null;
        for (int i = 0; i <= joinedSearchCollection.Count - 1; i++)
        {
            if(joinedSearchCollection[i] == null) continue;
            // Only the most recently matched ident is skipped when it turns up again, for example
            // a history copy followed by the same airport in the sample.
            if (lastMatchingIdentAirport != null && lastMatchingIdentAirport.ident == joinedSearchCollection[i].ident)
            {
                continue;
            }
            string airportIdent = joinedSearchCollection[i].ident;
            if(airportIdent == null || airportIdent.Length <= 0) continue;
            for (int j = 0; j <= _strings.Length - 1; j++)
            {
                if (_strings[j].Length <= 0) continue;
                if (!airportIdent[0].Equals(_strings[j][0])) continue; // First index must match.


                string queryString = _strings[j];
                // A query string that fails the airport pattern is never matched, even if it
                // equals an ident.
                string pattern = FMCRegex.GetRegularExpressionForFMCData(FMCInputProcessor.FMCDataType.Airport);
                if (!Regex.IsMatch(queryString, pattern)) continue;


                Debug.Log($"Querying airport #{i}/'{airportIdent}' (Length: {airportIdent.Length}) " +
                          $"for [{queryString}] (Length: {queryString.Length}) in world list...");
                // Query found in world. Now add it to array.

                if (airportIdent == queryString && queriedAirports[j] == null)
                {
                    lastMatchingIdentAirport = joinedSearchCollection[i];

                    queriedAirports[j] = joinedSearchCollection[i];

                    // For API-use.
                    AirportsDB._airportsSearchHistory.Add(joinedSearchCollection[i]);
                    OnSearchedAirportFound?.Invoke(joinedSearchCollection[i]);

                    Debug.Log("Found " + queryString + " in world airports.");

                    // Success requires every slot to be non-null, which announces the complete set
                    // exactly once.
                    if (!queriedAirports.Contains(null))
                    {
                        foundValue = true;
                        Debug.Log($"Fetch complete for {_strings.Length} airports.");
                        _lastQueriedAirports = queriedAirports.ToArray();
                        _AnnounceSearchSuccessful(request, _lastQueriedAirports);
                    }
                }
            }
            // Stops scanning after the announcement so that later candidates cannot announce
            // again.
            if(foundValue){
                break;
            }
        }


        if (!foundValue)
        {
            _AnnounceFMCQueryFailure(request);
        }
    }


    /// <summary>
    /// Searches runways of the airport named by supportString, which must be typed Airport and
    /// match the airport pattern; otherwise it only logs an error and raises no event. A first
    /// string of "*" asks for every runway of that airport. Matches, with their synthesized
    /// reciprocals, are collected without duplicate idents and written to the runway history.
    /// Announcement then depends on the channel and on whether the query was starred.
    /// </summary>
    protected virtual void RunRunwayQuery(FMCQueryRequest request, params string[] _strings)
    {
        // Reads the first element, so at least one string is required, and "*" only counts in the
        // first position.
        bool starredQuery = _strings[0] == "*";
        if (!(request.supportDataType == FMCInputProcessor.FMCDataType.Airport))
        {
            Debug.LogError("Error querying for runway. Please make sure you are using a support string with a proper support data type.");
        }
        else if (!Regex.IsMatch(request.supportString, FMCRegex.GetRegularExpressionForFMCData(FMCInputProcessor.FMCDataType.Airport)))
        {
            Debug.LogError("Error querying for runway. Invalid airport code supplemented as support string.");
        }
        else
        {
            if(starredQuery)
                request.settings.channel = FmclrButton.FmcFunc.None; // Starred query, just add all runways.

            List<RunwayJS> searchCollection = new();
            // History comes first, so reciprocals synthesized by earlier queries can be matched
            // directly.
            searchCollection.AddRange(_RWYSearchHistory);
            searchCollection.AddRange(_worldRunways);

            List<RunwayJS> _queriedSubseries = new();
            bool foundDataValue = false;
            for (int i = 0; i <= searchCollection.Count - 1; i++)
            {
                // Stops the scan once a SetRunway announcement has been made.
                if(foundDataValue){break;}
                if (searchCollection[i] == null) continue;
                // Keeps only runways of the support airport, compared case-insensitively.
                if (searchCollection[i].airport_ident.ToUpper() != request.supportString.ToUpper()) continue;

                var airport_ident = searchCollection[i].airport_ident;
                var rwy_ident = searchCollection[i].he_ident;
                for (int j = 0; j <= _strings.Length - 1; j++)
                {
                    var _value = _strings[j].ToUpper();
                    Debug.Log($"queried runway has {_value.Length} chars");
                    var pattern = FMCRegex.GetRegularExpressionForFMCData(FMCInputProcessor.FMCDataType.Runway);
                    // Basic comparison to see if runway even follows runway syntax, if this
                    // if this fails, that means the string is incorrect or null - or it's simply airline info with 5 digits.
                    if (!starredQuery && !Regex.IsMatch(_value.ToUpper(), pattern))
                    {
                        // just discard it, wrong.
                        var stringsList = _strings.ToList();
                        stringsList.Remove(_value);
                        _strings = stringsList.ToArray();
                        j--;
                        continue;
                    }

                    // Continue comparison with identifier.
                    var identifier = rwy_ident;
                    
                    if (identifier.Length <= 0) continue;
                    
                    Debug.Log($"Querying runway #{i}/'{identifier}' " +
                              $"(Length: {identifier.Length}) for [{_strings[j]}] " +
                              $"(Length: {_strings[j].Length}) in world RWY list...");
                    
                    // Compare with query string.
                    var cleanIdent = FMCStringUtility.CleanString(identifier.ToUpper());
                    var cleanValue = FMCStringUtility.CleanString(_value.ToUpper());
                    // The direct match compares cleaned, upper-cased idents, so stray characters
                    // around either value do not prevent a match.
                    bool identMatches = cleanIdent == cleanValue;

                    // Let's compute the reciprocal to see if this matches as well.
                    var reciprocalRWYIdentForThisRunway = GetReciprocalRunwayIdentForRunway(identifier).ToUpper();
                    bool reciprocalValueMatches = _strings[j].ToUpper() == reciprocalRWYIdentForThisRunway;
                    // A starred query accepts every runway of the support airport without
                    // comparing strings.
                    if (identMatches || reciprocalValueMatches || starredQuery)
                    {
                        // ORIGINAL RUNWAY
                        var original = searchCollection[i];

                        // RECIPROCAL RUNWAY
                        RunwayJS reciprocal = new RunwayJS();
                        // The reciprocal is a new record built by RunwayJS.copy from the original
                        // and then given the reciprocal ident.
                        reciprocal.copy(original);
                        reciprocal.he_ident = reciprocalRWYIdentForThisRunway.ToUpper();


                        // Starred queries add both ends, skipping any ident already collected. For
                        // example, a single stored "09" yields [09, 27].
                        if (starredQuery)
                        {
                            bool originalRunwayExists = false;
                            foreach (var _item in _queriedSubseries)
                            {
                                if (_item.he_ident == original.he_ident)
                                {
                                    originalRunwayExists = true;
                                }
                            }
                            if(!originalRunwayExists) _queriedSubseries.Add(original);

                            bool reciprocalRunwayExists = false;
                            foreach (var _item in _queriedSubseries)
                            {
                                if (_item.he_ident == reciprocal.he_ident)
                                {
                                    reciprocalRunwayExists = true;
                                }
                            }
                            if(!reciprocalRunwayExists) _queriedSubseries.Add(reciprocal);
                        }
                        else
                        {
                            // A non-starred query adds only the end the user typed, the reciprocal
                            // if that is what matched, again deduplicated by ident.
                            if (reciprocalValueMatches)
                            {
                                bool alreadyExistsInList = false;
                                foreach (var _item in _queriedSubseries)
                                {
                                    if (_item.he_ident == reciprocal.he_ident)
                                    {
                                        alreadyExistsInList = true;
                                    }
                                }
                                if (!alreadyExistsInList) _queriedSubseries.Add(reciprocal);
                            }
                            else
                            {
                                bool alreadyExistsInList = false;
                                foreach(var _item in _queriedSubseries){
                                    if(_item.he_ident == original.he_ident){
                                        alreadyExistsInList = true;
                                    }
                                }
                                if (!alreadyExistsInList)_queriedSubseries.Add(original);     
                            }
                        }

                        // History duplicates are judged by List.Contains, which uses RunwayJS
                        // equality.
                        if (!_RWYSearchHistory.Contains(original)){
                            _RWYSearchHistory.Add(original);
                        }
                        if(!_RWYSearchHistory.Contains(reciprocal))
                        {
                            _RWYSearchHistory.Add(reciprocal);        
                        }

                        Debug.Log("Found " + (reciprocalValueMatches ? reciprocal : original).he_ident +
                            $" for airport {request.supportString} for query string: {_value}");
                        
                        // Only SetRunway announces here, and only when the runway's airport ident
                        // equals the flight plan origin's ident exactly. The other channels
                        // collect results but never set foundDataValue, so the query then ends in
                        // a failure announcement.
                        switch (request.settings.channel)
                        {
                            case FmclrButton.FmcFunc.SetRunway:
                                var curr_profile = GlobalFlightData.Instance._flightplanProfile;
                                if (searchCollection[i].airport_ident ==
                                    curr_profile.GetRoute().GetOriginData().GetSelectedAirport().GetAirportJS().ident)
                                {
                                    // Announces everything collected so far, which may include
                                    // earlier matches from the same request.
                                    _AnnounceSearchSuccessful(request, _queriedSubseries.ToArray());
                                    Debug.Log("Found queried [" + _value + "] for "
                                                                        + curr_profile.GetRoute().GetOriginData()
                                                                            .GetSelectedAirport().GetAirportJS().ident
                                                                        + " in world runways.");
                                    foundDataValue = true;
                                }
                                break;
                            case FmclrButton.FmcFunc.SetArrivalRunway:
                                break;
                            case FmclrButton.FmcFunc.SetAlternateDepRwy:
                                break;
                            case FmclrButton.FmcFunc.SetAlternateArrRwy:
                                break;
                        }
                    }
                }
            }
            // Non-starred queries fail unless a SetRunway announcement happened; starred queries
            // always announce what they collected, even an empty list.
            if (!foundDataValue && !starredQuery)
            {
                _AnnounceFMCQueryFailure(request);
            }
            else if (starredQuery)
            {
                Debug.Log($"Starred query found {_queriedSubseries.Count} runways for {request.supportString} in world runways.");
                foreach (var item in _queriedSubseries)
                {
                    Debug.Log("Runway: " + item.he_ident);
                }
                _AnnounceSearchSuccessful(request, _queriedSubseries.ToArray());
            }
        }
    }

    /// <summary>
    /// Takes the first one- or two-digit group as the heading in tens of degrees, adds 180 degrees
    /// and wraps values above 360. The last character of the input decides the side: L and R swap,
    /// C stays. Examples: "09L" gives 90+180=270, so "27R"; "27" gives 450-360=90, so "09". Input
    /// with no digits returns an empty string.
    /// </summary>
    public static string GetReciprocalRunwayIdentForRunway(string rwy_ident)
    {
        // Find heading via regex
        var headingMatch = Regex.Match(rwy_ident, "[0-9]{1,2}");
        string heading_final = String.Empty;
        if (headingMatch.Success)
        {
            int nonFormattedHeading = int.Parse(FMCStringUtility.CleanString(headingMatch.Value));
            // Runway numbers are headings divided by ten, so the value is scaled to degrees before
            // adding 180.
            nonFormattedHeading *= 10; // VALUE add
            nonFormattedHeading += 180;
            // The strict > keeps 360 as runway 36 rather than 00: "18" gives 180+180=360, so "36",
            // while "36" gives 540-360=180, so "18".
            if (nonFormattedHeading > 360)
            {
                nonFormattedHeading -= 360;
            }

            // Integer division returns to runway numbering, and the "00" format keeps two digits,
            // for example 90 becomes "09".
            heading_final = FMCStringUtility.CleanString((nonFormattedHeading / 10).ToString("00"));
            
            char reciprocalSide = '_';
            if (rwy_ident[^1] == 'L')
            {
                reciprocalSide = 'R';
            }
            else if (rwy_ident[^1] == 'R')
            {
                reciprocalSide = 'L';
            }
            else if (rwy_ident[^1] == 'C')
            {
                reciprocalSide = 'C';
            }

            if (reciprocalSide != '_')
            {
                heading_final += reciprocalSide;
            }
            Debug.Log("Reciprocal for " + rwy_ident + " is " + heading_final);
        }

        return heading_final;
    }

    
    /// <summary>
    /// Wraps the request and data in a Success result. The constructors shown leave the result's
    /// caller field unset, so listeners identify their query through _requestForThisResult.
    /// </summary>
    protected virtual void _AnnounceSearchSuccessful(FMCQueryRequest request, FMCDataJS[] data)
    {
        FMCQueryResult result = new(request, FMCQueryResult.FMCQueryResultEnum.Success, data);

        OnFMCQuerySuccess?.Invoke(result);
        Debug.Log($"Announcing: OnFMCQuerySuccess event.");
    }

    /// <summary>
    /// Listeners receive the bare request; the log joins the queried strings with commas.
    /// </summary>
    protected virtual void _AnnounceFMCQueryFailure(FMCQueryRequest request)
    {
        OnFMCQueryFailure?.Invoke(request);
        Debug.Log("Failed Query for " + FMCStringUtility.SequenceStrings(request.queriedStrings, ','));
    }

    /// <summary>
    /// Private helper used by RunQuery, separate from FMCStringUtility.CleanString. It returns null
    /// or empty input unchanged, otherwise trims it and strips zero-width spaces (U+200B).
    /// </summary>
    private string CleanString(string input) =>
        string.IsNullOrEmpty(input) ? input : input.Trim().Replace("\u200B", "");

    /// <summary>
    /// Builds an airport input request on the SetDepartureArrival channel with the two codes in
    /// order, so the result slots come back as departure then arrival.
    /// </summary>
    public void AttemptInputDepArr(string ICAO_1, string ICAO_2)
    {
        FMCQueryRequest _queryDepArr = new FMCQueryRequest(this, FMCQuerySettings.GetAirportsInputSettings(),new string[] { ICAO_1, ICAO_2 });
        VerifyData(_queryDepArr);
    }

    public void OnFMCDataInputQuerySuccess(FMCQueryResult result)
    {
        
    }


    public void OnNAVAIDQuerySuccessListener(FMCQueryResult result)
    {
        
    }
}

/// <summary>
/// Datatype for Airport JSON deserializaiton because all airports are read as a list of AirportJSON and not it's Wrapper alone.
/// </summary>
public sealed class AirportsJSWrapper
{
    /// <summary>
    /// Field name matches the "airports" key of the JSON document that ToObject maps onto.
    /// </summary>
    public List<AirportJSON> airports = new();
}

/// <summary>
/// An FMC-valid request. Helps in communicating relevant contextual request data for verification, such as support-strings, caller, ETC.
/// </summary>
public class FMCRequest
{
    /// <summary>
    /// The base constructor appends each request it creates, so this static list holds every
    /// request made through it.
    /// </summary>
    public static List<FMCRequest> FMCRequestsCreated = new();

    public IFMCQuerier caller;              // The caller.
    public FMCQuerySettings settings;        // Exact settings for the request
    /// <summary>
    /// Defaults to a single empty string; FMCQueryRequest replaces it with the caller's array
    /// itself rather than a copy.
    /// </summary>
    public string[] queriedStrings = new []{ "" };       // Represenets the strings that want to be checked / verified.
    public string supportString = "";            // Support string to accompany the queried strings
    public FMCInputProcessor.FMCDataType supportDataType = FMCInputProcessor.FMCDataType.None; // Support string format identifier.         
    /// <summary>
    /// The constructor assigns it again, so the constructor's timestamp is the one kept.
    /// </summary>
    public DateTime _queryTime = DateTime.Now;             // Time when the request is made.
    public List<Action> actionsOnSuccess = new(); // All actions that should be executed upon verifying success.

    /// <summary>
    /// Registers the new request in FMCRequestsCreated as part of construction.
    /// </summary>
    public FMCRequest(IFMCQuerier _CALLER, FMCQuerySettings _settings)
    {
        _queryTime = DateTime.Now;
        caller = _CALLER;
        settings = _settings;
        FMCRequestsCreated.Add(this);
    }

}


/// <summary>
/// Represents requests made explicitly to verify strings across FMC Databases;
/// Results here are cached at AirportsDB
/// </summary>
public sealed class FMCQueryRequest : FMCRequest
{
    /// <summary>
    /// Stores _codes directly, so later in-place cleaning by RunQuery is visible to whoever built
    /// the array.
    /// </summary>
    public FMCQueryRequest(IFMCQuerier _CALLER, FMCQuerySettings _settings, string[] _codes) : base(_CALLER, _settings)
    {
        queriedStrings = _codes;
    }
}


/// <summary>
/// Tells the querying method how to behave when querying an FMC request.
/// </summary>
public sealed class FMCQuerySettings
{
    /// <summary>
    /// When an input has been processed successfully, the euqested channel tells which LSK requested that input,
    /// this way the FMC Input-Processor can take the appropriate course of action after processing the input (see ProceedRandomInputAction).
    /// </summary>
    public FmclrButton.FmcFunc channel = FmclrButton.FmcFunc.None;
    /// <summary>
    /// Mode tag carried with the request; the querying code shown here branches on _queryType and
    /// channel, not on this value.
    /// </summary>
    public QueryMode queryMode = QueryMode.None;
    /// <summary>
    /// VerifyData acts only on Airport and RWY; Undefined and NAVAID requests are logged and left
    /// unanswered.
    /// </summary>
    public QueryType _queryType = QueryType.Undefined;

    public FMCQuerySettings(FmclrButton.FmcFunc ch, QueryMode mode, QueryType _type)
    {
        channel = ch;
        queryMode = mode;
        _queryType = _type;
    }

    public static FMCQuerySettings GetAirportSearchSettings() => new FMCQuerySettings(FmclrButton.FmcFunc.None, QueryMode.Verification, QueryType.Airport);
    public static FMCQuerySettings GetAirportsInputSettings() => new FMCQuerySettings(FmclrButton.FmcFunc.SetDepartureArrival, QueryMode.Input, QueryType.Airport);
    /// <summary>
    /// A call with no arguments resolves to the parameterless overload above; both give the
    /// SetDepartureArrival channel.
    /// </summary>
    public static FMCQuerySettings GetAirportsInputSettings(FmclrButton.FmcFunc defaultCh = FmclrButton.FmcFunc.SetDepartureArrival) => new FMCQuerySettings(defaultCh, QueryMode.Input, QueryType.Airport);
    /// <summary>
    /// Defaults to SetRunway, the only channel on which RunRunwayQuery announces a non-starred
    /// success.
    /// </summary>
    public static FMCQuerySettings GetDepRunwayInputSettings(FmclrButton.FmcFunc defaultCh = FmclrButton.FmcFunc.SetRunway) => new FMCQuerySettings(defaultCh, QueryMode.Input, QueryType.RWY);

    public enum QueryType
    {
        Undefined,
        Airport,
        RWY,
        NAVAID,
    }
    public enum QueryMode
    {
        None,
        Verification,
        Input,
    }
}



/// <summary>
/// Outcome of a query as delivered through OnFMCQuerySuccess: the request, a status, and the
/// matched records.
/// </summary>
public sealed class FMCQueryResult
{
    public enum FMCQueryResultEnum
    {
        Undefined,
        Success,
        Fail,
        Interrupted,
    }
    /// <summary>
    /// Listeners use this to tell which request a shared static event is answering.
    /// </summary>
    public FMCQueryRequest _requestForThisResult;
    public IFMCQuerier caller;
    public FMCQueryResultEnum result = FMCQueryResultEnum.Undefined;
    public FMCDataJS[] _JSdataset = new FMCDataJS[0];
    /// <summary>
    /// Set from Unity's Time.time, seconds since the game started, a different clock from the
    /// request's DateTime stamp.
    /// </summary>
    public float _queryTime = 0;

    public FMCQueryResult(FMCQueryRequest req, FMCQueryResultEnum rez)
    {
        result = rez;
        _requestForThisResult = req;
        _queryTime = Time.time;
    }

    /// <summary>
    /// Chains to the two-argument constructor for status, request and time, then attaches the data.
    /// </summary>
    public FMCQueryResult(FMCQueryRequest req, FMCQueryResultEnum rez, FMCDataJS[] _DATA) : this(req, rez)
    {
        _JSdataset = _DATA;
    }

}


/// <summary>
/// Asset created from the Unity Create menu that stores a country tag and a JSON path for a
/// region's airports.
/// </summary>
[CreateAssetMenu(menuName = "Airports/Databases/Airports Region DB", fileName = "Airports Region DB")]
public class AirportsRegionDB : ScriptableObject
{
    [SerializeField] Country country = Country.KSA;
    /// <summary>
    /// Editor-set path string; nothing in the code shown here reads it apart from GetJsonPath.
    /// </summary>
    [SerializeField] string jsonPath = "Assets/Code/SOLNETIA-Code/JSON/Aerodromes/AirportsJSon.json";
    public enum Country
    {
        None, USA, KSA, EGY, GER,
    }

    public Country GetCountry() => country;
    public string GetJsonPath() => jsonPath;
}

/// <summary>
/// Navaid record mapped field by field from JSON through the JsonProperty names. Numeric fields are
/// nullable, so missing values deserialize as null, while the DME-related fields are kept as
/// strings.
/// </summary>
public class NavaidJS : FMCDataJS
{
    [JsonProperty("id")]
    public int Id { get; set; }

    [JsonProperty("filename")]
    public string Filename { get; set; }

    [JsonProperty("ident")]
    public string Ident { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("frequency_khz")]
    public int? FrequencyKHz { get; set; }

    [JsonProperty("latitude_deg")]
    public double? LatitudeDeg { get; set; }

    [JsonProperty("longitude_deg")]
    public double? LongitudeDeg { get; set; }

    [JsonProperty("elevation_ft")]
    public int? ElevationFt { get; set; }

    [JsonProperty("iso_country")]
    public string IsoCountry { get; set; }

    [JsonProperty("dme_frequency_khz")]
    public string DmeFrequencyKHz { get; set; }

    [JsonProperty("dme_channel")]
    public string DmeChannel { get; set; }

    [JsonProperty("dme_latitude_deg")]
    public string DmeLatitudeDeg { get; set; }

    [JsonProperty("dme_longitude_deg")]
    public string DmeLongitudeDeg { get; set; }

    [JsonProperty("dme_elevation_ft")]
    public string DmeElevationFt { get; set; }

    [JsonProperty("slaved_variation_deg")]
    public string SlavedVariationDeg { get; set; }

    [JsonProperty("magnetic_variation_deg")]
    public double? MagneticVariationDeg { get; set; }

    [JsonProperty("usageType")]
    public string UsageType { get; set; }

    [JsonProperty("power")]
    public string Power { get; set; }

    [JsonProperty("associated_airport")]
    public string AssociatedAirport { get; set; }

    public override string GetICAOIdentifier() => FMCStringUtility.CleanString(Ident);
    public override string GetRawName() => FMCStringUtility.CleanString(Name);
    /// <summary>
    /// When ElevationFt has no value, int?.ToString() returns an empty string, so the cleaned
    /// result is empty rather than throwing.
    /// </summary>
    public override string GetElevationFt() => FMCStringUtility.CleanString(ElevationFt.ToString());
}

/// <summary>
/// Wrapper for deserializing a navaid list; the Navaids member is initialized empty, so an empty
/// list, not null, is the starting state.
/// </summary>
public class NavaidJSWrapper
{
    public List<NavaidJS> Navaids = new();
}
