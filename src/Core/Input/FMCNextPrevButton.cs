/*
 * Flips FMC pages on click in Primary mode, while Alternative mode only runs the base click. Next
 * loads the current page's sub page when it has one, otherwise its previous page, as Prev always
 * does, and the renderer's page number steps up or down.
 */
using UnityEngine;

public class FMCNextPrevButton : FMCButton
{
  [SerializeField]
  private flipMode mode = flipMode.Primary;
  [SerializeField]
  private FlipDir flipDir = FlipDir.Next;

  public enum flipMode
  {
    Primary,
    Alternative
  }

  public enum FlipDir
  {
    Next, Prev
  }

  public override void PerformClick()
  {
    base.PerformClick();
    if (mode == flipMode.Primary)
    {
      FMCPage subPage = FMCController.Instance.GetCurrentPage().GetSubPage();
      FMCPage prevPage = FMCController.Instance.GetCurrentPage().GetPrevPage();

      //SubPage-lock implementation: If the subPage isn't null and the 'dir' is 'Next', then prevPage to be loaded will be subPage.
      FMCPage pageToLoad = (flipDir == FlipDir.Next && subPage != null ? subPage : prevPage);
      // The page number moves even when no page is loaded below.
      switch (flipDir)
      {
        case FlipDir.Next:
          FMCScreenRenderer.IncrementPageNumber();
          break;
        case FlipDir.Prev:
          FMCScreenRenderer.DecrementPageNumber();
          break;
      }

      if (pageToLoad != null)
        FMCController.Instance.LoadFMCPage(pageToLoad);
    }
  }
}
