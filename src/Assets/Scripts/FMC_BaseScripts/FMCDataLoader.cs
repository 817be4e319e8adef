/*
 * Fills the FMC screen's line readers from saved data at scene start, optionally restoring every
 * save element to its reset value first. LoadRecentPageInfo pairs each renderer reader with the
 * current page's element for the same side, and sets sub text and colour. It then clears the
 * page-changed flag and raises OnDataLoaded. ResetFMCData writes only the save assets and touches
 * no reader.
 */
using UnityEngine;

public class FMCDataLoader : MonoBehaviour
{
    public static event System.Action OnDataLoaded;

    void Start()
    {
        // Reset runs before the load so that, when both flags are set, readers show reset values.
        if (FMCPageManager.instance.resetFMCOnStart) ResetFMCData();
        if (FMCPageManager.instance.loadSavedOnPageReady) LoadRecentPageInfo();
    }

    public static void LoadRecentPageInfo()
    {
        FMCDataDB saveDB = FMCDataRelay.instance.GetSelectedFMCDatabase();
        if (saveDB == null)
        {
            //fatal
            Debug.LogError($"FMC: Failed to find loaded FMC package/database. Aborting.");
            return;
        }

        FMCScreenUIElement[] readers = FMCScreenRenderer.Instance.GetButtonUIReaders();

        foreach (var reader in readers)
        {
            bool _hasSave = reader.HasSaveElement();
            FMCPageElement currentPageElement = FMCController.Instance.GetCurrentPage().GetFMCPageElement(reader.ButtonLRSide);

            // Bracketed readers get empty sub text and no colour change.
            if (reader.GetIsBracketed())
            {
                reader.SetEmptySubText();
                continue;
            }

            if (_hasSave)
            {
                //Found data save. apply it to button
                reader.ApplySavedValue();
            }
            else
            {
                reader.SetEmptySubText();
            }

            //set colors
            if (currentPageElement != null)
            {
                // A missing save selects the error colour, which the next check turns into the
                // page's empty string; if both colours match, a saved value is replaced as well.
                string _col = _hasSave ? currentPageElement.GetColor() : currentPageElement.GetErrorColor();
                reader.SetColorMain(_col);

                if(_col == currentPageElement.GetErrorColor())
                {
                    reader.SetSubText(currentPageElement.GetEmptyString());
                }
            }
        }
        FMCPageManager.instance.ResetFlagPageHasChanged();

        OnDataLoaded?.Invoke();
    }

    public static void ResetFMCData()
    {
        foreach( FMCScreenUIElement element in FMCScreenRenderer.Instance.GetButtonUIReaders() )
        {
            FMCDataElement fdat = element.GetCorrespondingFMCSaveElement();
            if(fdat != null) { fdat.dataValue = fdat.resetValue; }
        }
    }
}
