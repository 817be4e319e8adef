/*
 * Groups world airports by the initials derived from their ICAO codes and lets callers fetch the
 * airports for the regions of given ICAO codes. CategorizeAirportsDB snapshots the world airport
 * array, builds the groups on a worker thread through FMCThreadRelay, and raises
 * OnGlobalAirportsCategorizationComplete from the completion delegate passed there. The shared
 * static list is replaced as a whole only when the worker finishes, so lookups before then see the
 * previous list, which is empty at first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System.Linq;
using System.Text.RegularExpressions;

public class CategorizedAirportGroup
{
    public static event System.Action OnGlobalAirportsCategorizationComplete;

    static List<CategorizedAirportGroup> CategorizedWorldAirports = new List<CategorizedAirportGroup>();

    /// <summary>
    /// Not anchored, so any uppercased string containing two consecutive letters passes the
    /// constructor's check.
    /// </summary>
    static string initialsRegex = "[A-Z]{2}";


    public static CategorizedAirportGroup[] GetCategorizedWorldAirports() { return CategorizedWorldAirports.ToArray(); }

    /// <summary>
    /// Returns airports from every group whose initials match, ignoring case, those derived from
    /// the given ICAO codes; with no matches, including before categorization finishes, it returns
    /// all world airports instead.
    /// </summary>
    public static List<AirportJSON> GetCategorizedAirportsWithInitials(params string[] icaos)
    {
        List<AirportJSON> dbToSearch = new List<AirportJSON>();
        List<string> generatedInitials = new List<string>();

        foreach (var icao in icaos)
        {
            generatedInitials.Add(FMCStringUtility.GetInitialsFromICAO(icao));
        }

        Debug.Log($"XX Generated {generatedInitials.Count} initials.");

        foreach (var catagroup in GetCategorizedWorldAirports())
        {
            foreach (var initial in generatedInitials)
            {
                if (catagroup.GetIcaoInitials().ToUpper() == initial.ToUpper())
                {
                    dbToSearch.AddRange(catagroup.GetAirports());
                }
            }
        }

        if(dbToSearch.Count == 0)
        {
            Debug.Log($"XX Returning world airports as fallback.");
            return AirportsDB.GetWorldAirports().ToList();
        }
        else
        {
            string initialsScanned = "";

            foreach (var item in generatedInitials)
                initialsScanned += item + ",";
            initialsScanned += ".";

            Debug.Log($"XX Returning categorized airports ({dbToSearch.Count}) in ICAO region(s) '{initialsScanned}'.");
            return dbToSearch;
        }
    }


    string initials = "";
    public string GetIcaoInitials() { return initials; }

    List<AirportJSON> _airports = new List<AirportJSON>();
    void AddAirport(AirportJSON apt) { _airports.Add(apt); }
    public AirportJSON[] GetAirports() { return _airports.ToArray(); }

    /// <summary>
    /// When the initials fail the pattern, the instance keeps empty initials and no airports, even
    /// if a group was given.
    /// </summary>
    public CategorizedAirportGroup(string inits, AirportJSON[] group = null)
    {
        inits = inits.ToUpper();
        if(Regex.IsMatch(inits, initialsRegex.ToUpper()))
        {
            initials = inits;
            if(group != null)
                _airports = group.ToList();
        }
        else
        {
            Debug.LogError($"Invalid initials ({inits}) assigned to new instance of {this}.");
        }
    }

    public static void CategorizeAirportsDB()
    {
        var worldAirports = AirportsDB.GetWorldAirports();

        Thread t = new Thread(() => MultiThreadedAirportCategorizer(worldAirports));
        FMCThreadRelay.EnlistAndStartThread(t, delegate {
            OnGlobalAirportsCategorizationComplete?.Invoke();
        });
    }

    static void MultiThreadedAirportCategorizer(AirportJSON[] givenAirports)
    {
        List<CategorizedAirportGroup> storage = new List<CategorizedAirportGroup>();

        foreach (var apt in givenAirports)
        {
            string icao = FMCStringUtility.CleanString(apt.ident);

            if (!AirportsDB.CheckValidICAO(icao)) continue;

            string initials = FMCStringUtility.GetInitialsFromICAO(apt.ident);

            // Each airport joins the first group with equal initials, found by a linear scan; an
            // airport whose initials match no group starts a new group of one.
            if (storage.Count == 0) storage.Add(new CategorizedAirportGroup(initials, new[] { apt }));
            else
            {
                bool foundInitialGroup = false;

                foreach (var catAirport in storage)
                {
                    if (catAirport.initials == initials)
                    {
                        catAirport.AddAirport(apt);
                        foundInitialGroup = true;
                        break;
                    }
                }

                if (!foundInitialGroup) storage.Add(new CategorizedAirportGroup(initials, new[] { apt }));
            }
        }

        // Assigned in one step, so readers never see a partly built list.
        CategorizedWorldAirports = storage; //assign
    }

}
