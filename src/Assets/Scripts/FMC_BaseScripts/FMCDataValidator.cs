/*
 * Abstract base for MonoBehaviour validators that receive every finished input from
 * FMCInputProcessor and check it in _Verify, which subclasses override. Start subscribes the
 * listener and OnDestroy unsubscribes it, so a subclass overriding either must call the base. Each
 * validator names its data channel and the data types it expects, whose patterns are read from
 * FMCRegex.
 */
using UnityEngine;

public abstract class FMCDataValidator : MonoBehaviour, IFMCDataValidator
{
    public static FMCDataValidator Instance;

    [SerializeField]
    protected FmclrButton.FmcFunc channel = FmclrButton.FmcFunc.None;

    [SerializeField]
    protected FMCInputProcessor.FMCDataType[] uniqueFmcDataTypesExpected = new FMCInputProcessor.FMCDataType[2];

    [SerializeField]
    protected FMCProcessedInformation lastSubmissionPendingProcess;

    public FmclrButton.FmcFunc GetDataChannel() { return channel; }
    /// <summary>
    /// Subclasses may report a different channel to wait for; by default it is the configured one.
    /// </summary>
    public virtual FmclrButton.FmcFunc GetAwaitedDataChannel() { return GetDataChannel(); }

    public FMCInputProcessor.FMCDataType[] GetUniqueFmcDataTypesExpected() { return uniqueFmcDataTypesExpected; }

    public string GetValidationRegularExpressions(int index)
    {
        // Clamping maps any index to a valid slot, e.g. 5 with two types reads index 1; the
        // anchors force a whole-string match, and null means the type has no table entry.
        index = Mathf.Clamp(index, 0, uniqueFmcDataTypesExpected.Length - 1);
        foreach (var storedType in FMCRegex.GetRegexSeparationTable)
        {
            if (storedType.dataType == uniqueFmcDataTypesExpected[index]) return "^" + storedType.regex + "$";
        }
        return null;
    }

    public virtual void OnInputProcessCompletedListener(FMCProcessedInformation _processedInput)
    {
        //catch per-line
        _Verify(_processedInput);
    }

    public FMCProcessedInformation GetLastSubmissionPendingProcess() { return lastSubmissionPendingProcess; }

    public virtual void _Verify(FMCProcessedInformation _info) { }

    public void ConfirmInputToFlightplan(FMCProcessedInformation _info)
    {
        Debug.Log($"validator announcing processed info.");
    }

    protected virtual void Start()
    {
        FMCInputProcessor.OnDataProcessComplete += OnInputProcessCompletedListener;
    }

    protected virtual void OnDestroy()
    {
        FMCInputProcessor.OnDataProcessComplete -= OnInputProcessCompletedListener;
    }
}
