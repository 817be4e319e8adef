/*
 * Looks up the airport whose code is typed in a text field, then shows its details and runway list
 * on a page that slides into place once a result arrives. A click sends two requests to
 * AirportsDB.Instance.VerifyData: an airport search for the typed code, and a runway verification
 * query whose queried string is "*". Replies arrive through two static AirportsDB events that are
 * subscribed in Start and removed in OnDestroy. OnSearchedAirportFound stores the airport and
 * fills the three info fields, while OnFMCQuerySuccess fills the runway field only for this
 * instance's starred runway query.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class AirportSearchUI : FMCUIButton, IFMCClickable, IFMCQuerier
{
    [SerializeField] private RectTransform pageRect;
    private AirportJSON searchedAirport;
    [SerializeField] private TextMeshProUGUI airportCodeTextField;
    [SerializeField] private TextMeshProUGUI airportRunwaysTextField;
    [SerializeField] private TextMeshProUGUI _airportName_ICAO_IATA_Size;
    [SerializeField] private TextMeshProUGUI _airportElev_Lat_Long;
    [SerializeField] private TextMeshProUGUI _airportCont_Country_Region;
    [SerializeField] private float windowLerpSpeed = 10f;
    private bool initializedBySearch = false;
    private Vector3 GetAnchPos() {
        return pageRect.anchoredPosition;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        AirportsDB.OnSearchedAirportFound += OnAirportQueryFind;
        AirportsDB.OnFMCQuerySuccess += OnFMCDataInputQuerySuccess;
    }
    private bool updateReady = false;
    protected override void Update()
    {
        if(initializedBySearch) {
            // Lerp moves a fraction windowLerpSpeed * deltaTime of the remaining gap each frame,
            // so the page eases toward (0, Screen.height). For example, 10 * 0.016 closes 16% of
            // the gap per frame; since Lerp clamps t to 1, a frame longer than 0.1 s snaps it
            // there.
            pageRect.anchoredPosition = Vector3.Lerp(GetAnchPos(), 
            new Vector3(0, Screen.height, 0)
            , windowLerpSpeed * Time.deltaTime);
        }
    }
    protected override void OnDestroy() {
        base.OnDestroy();
        // The events are static, so a destroyed instance stays subscribed unless it is removed
        // here.
        AirportsDB.OnSearchedAirportFound -= OnAirportQueryFind;
        AirportsDB.OnFMCQuerySuccess -= OnFMCDataInputQuerySuccess;
    }

    public override void PerformClick() {
        passiveButton = false;
        base.PerformClick();

        // UpdateAirport is registered as a success action, and it reads searchedAirport, so it
        // depends on OnAirportQueryFind having stored an airport.
        FMCQueryRequest request = new FMCQueryRequest(this, FMCQuerySettings.GetAirportSearchSettings(), new string[] { airportCodeTextField.text });
        request.actionsOnSuccess.Add(UpdateAirport);
        AirportsDB.Instance.VerifyData(request);

        // The airport code goes in supportString, uppercased and cleaned, rather than in
        // queriedStrings. The "*" is what OnFMCDataInputQuerySuccess checks to recognise this
        // reply.
        FMCQuerySettings settings_returnRunways = new FMCQuerySettings(FmclrButton.FmcFunc.None, FMCQuerySettings.QueryMode.Verification, FMCQuerySettings.QueryType.RWY);
        FMCQueryRequest request2 = new FMCQueryRequest(this, settings_returnRunways, new string[]{"*"});
        request2.supportDataType = FMCInputProcessor.FMCDataType.Airport;
        request2.supportString = FMCStringUtility.CleanString(airportCodeTextField.text.ToUpper());
        AirportsDB.Instance.VerifyData(request2);
    }

    protected virtual void UpdateAirport() {
        _airportName_ICAO_IATA_Size.text = searchedAirport.name + " \t [" + searchedAirport.ident + "/" + searchedAirport.iata_code + "] ";
        _airportElev_Lat_Long.text = searchedAirport.elevation_ft + "ft. \t Lat/Long: (" + searchedAirport.latitude_deg + "," + searchedAirport.longitude_deg + ").";
        _airportCont_Country_Region.text = searchedAirport.continent + " \t " + searchedAirport.iso_country + " \t " + searchedAirport.iso_region;

        updateReady = false;
    }
    protected virtual void OnAirportQueryFind(AirportJSON apt) {
        searchedAirport = apt;
        updateReady = true;
        initializedBySearch = true;
        UpdateAirport();
    }
    protected virtual void OnAirportQueryFailure(string[] icaos) {
        Debug.Log("Search failed.");
    }

    public void OnFMCDataInputQuerySuccess(FMCQueryResult result) {
        // Every instance receives every result through the static event, so this checks that the
        // request came from this object. Casting to object forces a reference comparison.
        bool intended = (object)result._requestForThisResult.caller == (object)this;
        Debug.Log($"intended = {intended}");
        bool starredQuery = result._requestForThisResult.queriedStrings[0] == "*";
        Debug.Log($"starredQuery = {starredQuery}");
        bool runwayRelated = result._requestForThisResult.settings._queryType == FMCQuerySettings.QueryType.RWY;
        Debug.Log($"runwayRelated = {runwayRelated}");
        bool respond = (intended && starredQuery && runwayRelated);
        Debug.Log($"respond = {respond}");
        if(respond) {
            RunwayJS[] rwys = result._JSdataset as RunwayJS[];
            Debug.Log($"Converted to {rwys.Length} runways");
            string results = "";
            // The separator is added only between entries, so runways "09" and "27" give "09 /
            // 27"; an empty array leaves the field blank.
            for(int i = 0; i < rwys.Length; i++) {
                results += rwys[i].he_ident + ((i < rwys.Length - 1) ? " / " : "");
            }
            Debug.Log("Runways string is: " + results);
            airportRunwaysTextField.text = results;
        }
    }

    public void OnNAVAIDQuerySuccessListener(FMCQueryResult result) {}
}

// This is a class that takes in airport data

[System.Serializable]
public class AirportJSON : FMCDataJS
{
    /// <summary>
    /// Every field, numeric ones included, is a string, so elevation and coordinates are shown
    /// exactly as stored. The overrides below return name, ident and elevation after
    /// FMCStringUtility.CleanString.
    /// </summary>
    public string id;
    public string ident;
    public string type;
    public string name;
    public string latitude_deg;
    public string longitude_deg;
    public string elevation_ft;
    public string continent;
    public string iso_country;
    public string iso_region;
    public string municipality;
    public string scheduled_service;
    public string gps_code;
    public string iata_code;
    public string local_code;
    public string home_link;
    public string wikipedia_link;
    public string keywords;
    public override string GetRawName()
    {
        return FMCStringUtility.CleanString(name);
    }
    public override string GetICAOIdentifier()
    {
        return FMCStringUtility.CleanString(ident);
    }

    public override string GetElevationFt()
    {
        return FMCStringUtility.CleanString(elevation_ft);
    }
}
