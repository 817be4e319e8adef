using System;

using UnityEngine;

public class FMCEventManager : MonoBehaviour
{
    public static event Action<string, string> OnInputDepartureArrivalAirports;

    public static void CallOnInputDepartureArrivalAirports(string x, string y)
    {
        OnInputDepartureArrivalAirports?.Invoke(x, y);
    }
}
