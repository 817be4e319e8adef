/*
 * Scene singleton giving static access to the selected FMC data database. Awake stores the
 * instance and loads the database's elements, so other scripts can resolve elements from their
 * Start onward.
 */
using UnityEngine;

public class FMCDataRelay : MonoBehaviour
{
    public static FMCDataRelay instance;
    [SerializeField] FMCDataDB selectedFMCDatabase = null;

    public FMCDataDB GetSelectedFMCDatabase() { return selectedFMCDatabase; }

    /// <summary>
    /// Resolves a line-select side to a channel through the page the FMC controller currently
    /// shows, then returns that channel's element, or null if none matches.
    /// </summary>
    public static FMCDataElement GetFMCDataElement(FmclrButton.FmclrSide LRID)
    {
        FMCPage currentPage = FMCController.Instance.GetCurrentPage();
        FmclrButton.FmcFunc channel = currentPage.GetFMCDataChannel(LRID);

        //get fmc db data save
        return instance.GetSelectedFMCDatabase().PullDataSave(channel);
    }

    public static FMCDataElement GetFmcDataElement(FmclrButton.FmcFunc _channel)
    {
        return instance.GetSelectedFMCDatabase().PullDataSave(_channel);
    }

    void Awake()
    {
        instance = this;
        selectedFMCDatabase.LoadAttachedElements(); //preload. have to reference to elements list during Start of scene load.
    }

    void Start()
    {
        FMCInsertionReport.OnInsertionReport += OnInsert;
    }

    void OnDestroy()
    {
        FMCInsertionReport.OnInsertionReport -= OnInsert;
    }

    //obsolete. load from FlightPlanProfile instead
    protected virtual void OnInsert(FMCInsertionReport rep) {

        if(rep.dataChannel == FmclrButton.FmcFunc.None)
        {
        

        }
    }
}
