using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// ADVANCED QUERIER USED IN THE FMCINPUTREADER ONLY
/// </summary>
public interface IFMCQuerier
{
    /// <summary>
    /// Callbacks a querier receives when a data input or NAVAID query succeeds.
    /// </summary>
    void OnFMCDataInputQuerySuccess(FMCQueryResult result);

    void OnNAVAIDQuerySuccessListener(FMCQueryResult result);
}
