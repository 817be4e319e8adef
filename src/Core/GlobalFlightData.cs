/*
 * Holds scene-wide flight data behind a static Instance, and copies the flight plan sheet string
 * into a serialized text label. The data is the flight plan and aircraft profiles, straight-line
 * distance, fuel on board and cost index.
 */
using TMPro;
using UnityEngine;

public class GlobalFlightData : MonoBehaviour
{
  public static GlobalFlightData Instance;

  public FlightplanProfile _flightplanProfile = new FlightplanProfile(); //This can't just be assigned a flightplan class only; call new()
  public AircraftProfile _aircraftProfile = new AircraftProfile(AircraftProfile.AircraftType.A320);

  public float _flightStraightLineDistance = 0f;
  public float _FOB = 10f; //FOB=FuelOnBoard

  public int _COST_INDEX = 65;

  [SerializeField]
  private TextMeshProUGUI FPSheetUIText;

  public FlightplanProfile GetFlightplanProfile()
  {
    return _flightplanProfile;
  }

  private void Awake()
  {
    // If several of these run Awake, the last one replaces the others.
    Instance = this;
  }

  public void UpdateFPSheetUI()
  {
    FPSheetUIText.text = GetFlightPlanSheetString();
  }

  public string GetFlightPlanSheetString()
  {
    return "";
  }
}
