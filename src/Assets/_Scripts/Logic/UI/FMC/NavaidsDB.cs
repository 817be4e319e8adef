/*
 * Loads a NAVAID list from a JSON file in the streaming assets NAVAIDs folder into a static array,
 * then answers verification queries on a worker thread. VerifyNAVAID admits one query at a time
 * through threadBusy, seeds a shared result as Fail, and hands the thread to FMCThreadRelay with a
 * callback that raises OnNAVAIDQueryFinished. The worker marks Success when an entry matches both
 * identifier and airport. This component's listener logs the outcome and clears threadBusy; Start
 * subscribes it and sends one sample query.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using System.Linq;

public class NavaidsDB : MonoBehaviour
{
    public static NavaidsDB Instance;
    [SerializeField] private string jsFileName = "world_navaids.json";
    protected string directory => Application.streamingAssetsPath;

    protected string GetJsonString()
    {
        return File.ReadAllText(directory + @"/NAVAIDs/" + jsFileName);
    }

    private static NavaidJS[] _navaidsDB = new NavaidJS[0];

    private static bool threadBusy = false;
    public static FMCQueryResult _cachedQueryThreadResult;
    public static event Action<FMCQueryResult> OnNAVAIDQueryFinished;
    public static void VerifyNAVAID(FMCQueryRequest _request)
    {
        if (threadBusy)
        {
            Debug.LogError("NAVAID query thread is busy. Aborting request.");
            return;
        }
        threadBusy = true;
        // Seeding with Fail means a search that finds nothing reports Fail without the worker
        // writing anything.
        _cachedQueryThreadResult = new FMCQueryResult(_request, FMCQueryResult.FMCQueryResultEnum.Fail);

        Thread _thread = new System.Threading.Thread(() => _QueryNAVAID(_request));
        FMCThreadRelay.EnlistAndStartThread(_thread, () =>
        {
            OnNAVAIDQueryFinished?.Invoke(_cachedQueryThreadResult);
        }
        );
    }

    private static void _QueryNAVAID(FMCQueryRequest _request)
    {
        // Only NAVAID-type requests are searched; any other type clears the busy flag here and
        // leaves the result as Fail.
        if (_request.settings._queryType != FMCQuerySettings.QueryType.NAVAID)
        {
            threadBusy = false;
            _cachedQueryThreadResult.result = FMCQueryResult.FMCQueryResultEnum.Fail;
            Debug.LogError("** NAVAID Query received invalid query type. Expecting query type: NAVAID. **");
            return;
        }
        else
        {
            // queriedStrings must hold at least two entries: index 0 is the identifier and index 1
            // the airport.
            string _navaidString = _request.queriedStrings[0];
            string _airportString = _request.queriedStrings[1];

            bool foundNAVAID = false;

            for(int i = 0; i < _navaidsDB.Length; i++) {
                // Entries for other airports are skipped, so an identifier matches only within the
                // requested airport; the first match ends the loop.
                if (_navaidsDB[i].AssociatedAirport != _airportString)
                {
                    continue;
                }
                if(_navaidsDB[i].Ident == _navaidString) {
                    _cachedQueryThreadResult.result = FMCQueryResult.FMCQueryResultEnum.Success;
                    foundNAVAID = true;
                    break;
                }
                else
                {
                    if (foundNAVAID) break;
                }
            }
        }
    }
    
    protected virtual void OnNAVAIDQuerySuccessSelfListener(FMCQueryResult rez)
    {
        // The busy flag is cleared here, so a new query is accepted only after this listener has
        // received the finished event.
        threadBusy = false;
        string rezString = "FAIL";
        if (rez.result == FMCQueryResult.FMCQueryResultEnum.Success)
        {
            rezString = "SUCCESS";
        }

        Debug.Log(rezString + ": NAVAID Search for: " + 
            "\nNAVAID: " + rez._requestForThisResult.queriedStrings[0] + 
            " \nAIRPORT: " + rez._requestForThisResult.queriedStrings[1]
        +"");
    }

    private void Awake()
    {
        Instance = this;

        // Parsing runs in Awake so the array is filled before Start sends its query; a missing or
        // malformed file throws here and leaves the array empty.
        JObject o = JObject.Parse(GetJsonString());
        Debug.Log("JObject to string: " + o.ToString());

        NavaidJSWrapper navaidsWrapper = o.ToObject<NavaidJSWrapper>();
        Debug.Log(string.Format("NAVAIDs found = {0}", navaidsWrapper.Navaids.Count));
        _navaidsDB = navaidsWrapper.Navaids.ToArray();
    }
    void Start()
    {
        OnNAVAIDQueryFinished += OnNAVAIDQuerySuccessSelfListener;
        VerifyNAVAID(new FMCQueryRequest(this as IFMCQuerier, 
            new FMCQuerySettings(FmclrButton.FmcFunc.None, FMCQuerySettings.QueryMode.Verification, FMCQuerySettings.QueryType.NAVAID),
        new string[] { "JDW", "OEJN" }));
    }
    void OnDestroy()
    {
        OnNAVAIDQueryFinished -= OnNAVAIDQuerySuccessSelfListener;
    }
}

public sealed class NAVAIDQueryThreadCache
{
    public NAVAIDQueryThreadCache() { }
}
