/*
 * Sets up and drives which page the flight computer screen shows. Awake registers this object as
 * the shared Instance, creates the screen from the prefab and registers its renderer, collects the
 * line-select buttons below it, and loads the suite's start page. LoadFMCPage remembers the page
 * it replaces, has the page manager draw the new page, and then restores the saved entries.
 * RefreshFMCPage resets the deletion system before redrawing the current page. Destroying the
 * controller powers the computer off.
 */
using UnityEngine;
using UnityEngine.UI;

using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;

/// <summary>
/// The access point for Scripted-Access. Used for loading, not for changing variables (UI).
/// </summary>
public class FMCController : MonoBehaviour
{
    public static FMCController Instance;

    [SerializeField]
    private GameObject FMCScreenPrefab;

    [SerializeField]
    private FmclrButton[] FMCButtons;
    public FMCSuite GetSuite()
    {
        return operatingSuite;
    }

    [SerializeField]
    private FMCSuite operatingSuite;

    /// <summary>
    /// The same field is returned by both GetLastLoadedPage and GetCurrentPage.
    /// </summary>
    private FMCPage currentPage = null;
    private FMCPage previousPage = null;
    public FMCPage GetLastLoadedPage()
    {
        return currentPage;
    }

    [SerializeField]
    private FMCPageManager pageManager;

    #region Fundamental Logic for Controller
    public void LoadFMCPage(FMCPage page, bool loadSaved = true)
    {
        // A null page is ignored, and both the current and previous page stay as they were.
        if (page == null) return;
        if (page != currentPage) previousPage = currentPage; // a refresh keeps the previous page
        currentPage = page;
        // Drawing goes through the static FMCPageManager.instance, not the serialized pageManager
        // field.
        FMCPageManager.instance.LoadFMCPage(FMCScreenRenderer.Instance, page);
        // Saved entries are restored only after the page is drawn, so they fill the page that was
        // just loaded.
        if (loadSaved) FMCDataLoader.LoadRecentPageInfo();
    }
    public void RefreshFMCPage()
    {
        if (currentPage == null) return;
        Debug.Log("----- REFRESHING FMC PAGE -----");
        // The deletion state is cleared first, so a pending delete does not carry into the redrawn
        // page.
        FMCDeletionSystem.ResetDeletionSystem();
        Instance.LoadFMCPage(currentPage); //Load the page as per usual...
    }
    public FMCPage GetCurrentPage()
    {
        return currentPage;
    }
    public FMCPage GetPreviousPage()
    {
        return previousPage;
    }
    public FMCScreenRenderer GetFMCRenderer()
    {
        return FMCScreenRenderer.Instance;
    }
    public FMCPageManager GetPageManager()
    {
        return pageManager;
    }
    #endregion

    private void Awake()
    {
        Instance = this;
        // The renderer must be registered before the start page loads, because LoadFMCPage passes
        // FMCScreenRenderer.Instance to the page manager.
        FMCScreenRenderer.Instance = Instantiate(FMCScreenPrefab).GetComponent<FMCScreenRenderer>();
        Screen.SetResolution(1920, 1080, true);

        FMCButtons = GetComponentsInChildren<FmclrButton>();

        // This runs last, after Instance and the renderer are both set.
        LoadFMCPage(operatingSuite.GetStartPage());
    }
    private void OnDestroy()
    {
        FMCStarter.PowerOffFMC();
    }
}
