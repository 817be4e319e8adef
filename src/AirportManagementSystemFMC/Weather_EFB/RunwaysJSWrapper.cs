/*
 * Holds a list of runways that starts empty rather than null.
 */
using System.Collections.Generic;

public class RunwaysJSWrapper
{
    public List<RunwayJS> Runways = new List<RunwayJS>();
}
