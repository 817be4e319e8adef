/*
 * Writes the application version into the FMC screen element for the app-version channel whenever
 * the MCDU menu page loads, subscribing on Start and unsubscribing on destroy.
 */
using UnityEngine;

public class SOLNETIAVersionManager : MonoBehaviour
{
    private void Start()
    {
        FMCPageManager.OnFMCPageLoaded += UpdateGameVersionFMCText;
    }

    private void OnDestroy()
    {
        FMCPageManager.OnFMCPageLoaded -= UpdateGameVersionFMCText;
    }


    private void UpdateGameVersionFMCText(FMCPage page)
    {
        if(page.GetFMCPageCategory() == FMCPage.FMCPageCategory.MCDU_MENU)
        {
            FMCScreenUIElement reader = FMCScreenRenderer.GetUIReader(FmclrButton.FmcFunc.GetAppVersion);
            if (reader != null)
            {
                // A null version becomes an empty string.
                reader.SetMainText(Application.version ?? "");
            }
        }
    }
}
