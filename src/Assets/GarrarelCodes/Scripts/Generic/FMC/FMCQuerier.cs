using Code.SOLNETIA_Code.FMC.FMC_Code.Core._Utils;
using System.Runtime.CompilerServices;
using UnityEngine;
using static UnityEngine.Rendering.DebugUI;

/// <summary>
/// ADVANCED QUERIER USED IN THE FMCINPUTREADER ONLY
/// </summary>
public interface IFMCQuerier
{
    void OnFMCDataInputQuerySuccess(FMCQueryResult result);

    void OnNAVAIDQuerySuccessListener(FMCQueryResult result);
}
