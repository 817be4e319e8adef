/*
 * Chains two asynchronous stages and logs their results: when the airport database reports caching
 * complete, it starts categorizing world airports, and when categorization reports complete, it
 * logs each region's initials and airport count. Handlers are subscribed in Start and removed in
 * OnDestroy, so events raised before Start are not seen.
 */
using UnityEngine;

public class AirportsCategorizer : MonoBehaviour
{
    

    void Start()
    {
        AirportsDB.OnAirportCachingComplete += CategorizeWorldAirports;
        CategorizedAirportGroup.OnGlobalAirportsCategorizationComplete += OnAirportCategorizingComplete;
    }

    void OnDestroy()
    {
        AirportsDB.OnAirportCachingComplete -= CategorizeWorldAirports;
        CategorizedAirportGroup.OnGlobalAirportsCategorizationComplete -= OnAirportCategorizingComplete;
    }

    void CategorizeWorldAirports()
    {
        Debug.Log($"Starting airport categorization...");
        CategorizedAirportGroup.CategorizeAirportsDB();
        
    }

    void OnAirportCategorizingComplete()
    {
        foreach (var catAirports in CategorizedAirportGroup.GetCategorizedWorldAirports())
        {
            Debug.Log($"Categorized region: [{catAirports.GetIcaoInitials()}] with [{catAirports.GetAirports().Length}] airports.");
        }
        Debug.Log($"Airport categorization finished.");
        Debug.Log($"-----------------------------------");
    }

}
