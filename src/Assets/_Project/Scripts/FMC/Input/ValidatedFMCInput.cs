using UnityEngine;

/// <summary>
/// stores data for successful inputs
/// includes: success criteria, the channel the input was tested against,
/// and which substring types were located in the inputs once multi-data channel inputs are
/// analyzed.
/// </summary>
public sealed class ValidatedFMCInput
{
    public FmclrButton.FmcFunc CHANNEL;
    public FMCInputProcessor.FMCDataType[] uniqueDataTypes; // cached for convenience
    public string[] inputs;
    /// <summary>
    /// Keeps the given array references rather than copies, so later changes by the caller show
    /// through here.
    /// </summary>
    public ValidatedFMCInput(FmclrButton.FmcFunc _channel , FMCInputProcessor.FMCDataType[] _dataTypes, string[] _inputs)
    {
        CHANNEL = _channel;
        uniqueDataTypes = _dataTypes;
        inputs = _inputs;
    }
}
