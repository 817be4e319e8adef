using UnityEngine;

/// <summary>
/// Contract for a validator that checks processed FMC input on one data channel and writes
/// confirmed values into the flightplan.
/// </summary>
public interface IFMCDataValidator
{
    FmclrButton.FmcFunc GetDataChannel();

    FMCInputProcessor.FMCDataType[] GetUniqueFmcDataTypesExpected();

    string GetValidationRegularExpressions(int index);

    /// <summary>
    ///     Processed Information is forwarded to the listener via event subscription.
    /// </summary>
    /// <param name="_processedInput">The input containing information to verify.</param>
    void OnInputProcessCompletedListener(FMCProcessedInformation _processedInput);

    /// <summary>
    /// Returns a pending un-completed input processed information, if available.
    /// </summary>
    FMCProcessedInformation GetLastSubmissionPendingProcess();
    
    /// <summary>
    ///     Evaluates a processed input.
    /// </summary>
    /// <param name="info">Information stored by the processed input.</param>
    void _Verify(FMCProcessedInformation info);

    /// <summary>
    ///     Once an input is confirmed to have been processed correctly, the information is updated via this method,
    ///     for the correct flightplan parameter.
    /// </summary>
    /// <param name="_info">Information on the input processed by the player</param>
    void ConfirmInputToFlightplan(FMCProcessedInformation _info);

    /// <summary>
    /// Default body does nothing, so implementers may skip it. A class that doesn't declare its own
    /// version can only have this called through an IFMCDataValidator reference.
    /// </summary>
    public void AnnounceValidation()
    {
    }
}
