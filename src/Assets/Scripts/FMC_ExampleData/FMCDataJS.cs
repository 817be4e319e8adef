/*
 * Declares virtual accessors for a raw name, ICAO identifier and elevation in feet, for subclasses
 * to override.
 */
using UnityEngine;

public class FMCDataJS
{
    public virtual string GetRawName() { throw new System.NotImplementedException(); }
    public virtual string GetICAOIdentifier() { throw new System.NotImplementedException(); }
    public virtual string GetElevationFt() { throw new System.NotImplementedException(); }
}
