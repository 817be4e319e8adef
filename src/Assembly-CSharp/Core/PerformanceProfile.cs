/*
 * Holds fixed performance figures for an aircraft type in public fields. Each Configure method
 * overwrites all six fields with its own constants, so the last one called wins; the two differ
 * only in engine string and range.
 */
using UnityEngine;

public class PerformanceProfile
{
    public float
            _MAX_CRUISE_KNOTS = 0f,
            _MAX_ALTITUDE_FEET = 0f,
            _CLIMB_RATE_FEET = 0f,
            _RANGE_M = 0f;

    public string
        _ENGINE_TYPE;

    public int
        _NUMBER_OF_ENGINES = 0;

    public void ConfigureA320()
    {
        _ENGINE_TYPE = "CFM56-5B4";
        _NUMBER_OF_ENGINES = 2;

        _RANGE_M = 3300f;
        _MAX_CRUISE_KNOTS = 470f;
        _MAX_ALTITUDE_FEET = 39800f;
        _CLIMB_RATE_FEET = 2400f;

    }

    public void ConfigureA321()
    {
        _ENGINE_TYPE = "CFM56-5B3";
        _NUMBER_OF_ENGINES = 2;

        _RANGE_M = 5950f;
        _MAX_CRUISE_KNOTS = 470f;
        _MAX_ALTITUDE_FEET = 39800f;
        _CLIMB_RATE_FEET = 2400f;
    }
}
