using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using UnityEngine;

public class FMCNumpad : FMCUIButton, IFMCClickable
{
  public string character = "";
  private static FMCNumpad lastPressed;


  protected override void Awake()
  {
    gameObject.AddComponent<BoxCollider>();
  }

  //FMC Numpad decides which button it is clicking on
  //And communicates this to the FMC software through an input manager or string handler or something.
  public override void PerformClick()
  {
    base.PerformClick();
    if (FMCDeletionSystem.GetDeletionMode() == FMCDeletionSystem.NormalModeDeletionTarget.ENTIRE || FMCDeletionSystem.GetDeletionMode() == FMCDeletionSystem.NormalModeDeletionTarget.LR)
      FMCScreenRenderer.Instance.ClearKeypad();
    if (FMCScreenRenderer.Instance.GetKeypadText() == FMCInputManager.GetIncorrectInputMessage())
      FMCScreenRenderer.Instance.ClearKeypad();

    FMCController.Instance.GetFMCRenderer().AppendKeypad(character);
    lastPressed = this;
  }
}
