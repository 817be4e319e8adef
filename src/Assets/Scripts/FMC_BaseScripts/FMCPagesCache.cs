/*
 * Exposes a few pages assigned in the Inspector through static getters, backed by whichever
 * instance's Awake ran last.
 */
using TMPro;
using UnityEngine;

public class FMCPagesCache : MonoBehaviour
{
    private static FMCPagesCache instance = null;

    private void Awake()
    {
        instance = this;
    }

    [SerializeField] private FMCPage InitPage;

    [SerializeField] private FMCPage RouteSelPage;
    [SerializeField] private FMCPage WaypointDataPage;

    [SerializeField] private FMCPage FlightplanMainPage;

    /// <summary>
    /// Throws NullReferenceException if called before any instance's Awake has set the static
    /// reference.
    /// </summary>
    public static FMCPage GetInitPage()
    {
        return instance.InitPage;
    }
    public static FMCPage GetFlightplanMainPage()
    {
        return instance.FlightplanMainPage;
    }

    public static FMCPage GetRouteSelPage()
    {
        return instance.RouteSelPage;
    }
    public static FMCPage GetWaypointDataPage()
    {
        return instance.WaypointDataPage;
    }
}
