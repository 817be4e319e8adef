/*
 * Contract for fetching an aircraft's strobe-light system and camera views.
 */
using UnityEngine;

namespace Code.SOLNETIA_Code.AM320.General
{
    public interface IAircraft
    {
        StrobeLightSystem GetStrobeLightSystem();
        AircraftViews GetAircraftCameraViews();
    }
}
