/*
 * Static relay that passes a departure and arrival airport pair to every subscriber of
 * OnInputDepartureArrivalAirports.
 */
using System;

using UnityEngine;

public class FMCEventManager : MonoBehaviour
{
    public static event Action<string, string> OnInputDepartureArrivalAirports;

    public static void CallOnInputDepartureArrivalAirports(string departure, string arrival)
    {
        OnInputDepartureArrivalAirports?.Invoke(departure, arrival);
    }
}
