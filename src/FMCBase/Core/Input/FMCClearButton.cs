/*
 * Backspace key for the FMC keypad, driving the shared FMCDeletionSystem state. After an error
 * message or an armed alternate deletion, a click clears the keypad and resets deletion. Otherwise
 * it removes one character, or on an empty keypad it arms LR deletion and shows the pending
 * message. Holding the mouse for one second after a click clears the whole keypad.
 */
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using FMC_New_Frontend.Core.CAD_Input_Management;
using UnityEngine;

public class FMCClearButton : FMCUIButton, IFMCClickable
{
  private float mouseDownTime = 0f;
  private bool countMouseDownTime = false;

  protected override void Awake()
  {
    gameObject.AddComponent<BoxCollider>();
  }

  protected override void Update()
  {
    CountMouseHoldTime(countMouseDownTime && Input.GetMouseButton(0));
  }

  //Backspace function.
  public override void PerformClick()
  {
    base.PerformClick();

    if (AwaitingAnyAlternateDeletion())
    {
      FMCController.Instance.GetFMCRenderer().ClearKeypad();
      FMCDeletionSystem.ResetDeletionSystem();
    }
    else
    {
      if (DefaultDeletionMode())
      {
        if (FMCController.Instance.GetFMCRenderer().KeypadHasContent())
        {
          string currKeypadText = FMCController.Instance.GetFMCRenderer().GetKeypadText();
          FMCController.Instance.GetFMCRenderer().SetKeypad(currKeypadText.Remove(currKeypadText.Length - 1));
        }
        else
        {
          //Set the deletion system to LR mode, and await 
          FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.LR);
          FMCDeletionSystem.SetAwaitingDeletion(true);
          FMCController.Instance.GetFMCRenderer().SetKeypad(FMCDeletionSystem.GetDeletionPendingMessage());
          // Returning skips the CHAR reset below, so LR stays armed for the next press.
          return;
        }
      }
    }
    // Back in CHAR mode, start timing the hold, and Update keeps counting only while the left
    // button stays down.
    FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.CHAR);
    mouseDownTime = 0f;
    countMouseDownTime = true;
  }

  private bool DefaultDeletionMode()
  {
    return FMCDeletionSystem.GetDeletionMode() == FMCDeletionSystem.NormalModeDeletionTarget.CHAR;
  }

  private bool AwaitingAnyAlternateDeletion()
  {
    bool defaultCheck = (FMCDeletionSystem.GetDeletionMode() != FMCDeletionSystem.NormalModeDeletionTarget.CHAR);
    bool FMCIncorrectMatchCheck = (FMCScreenRenderer.Instance.GetKeypadText() == FMCInputManager.GetIncorrectInputMessage());

    return defaultCheck || FMCIncorrectMatchCheck;
  }

  private void CountMouseHoldTime(bool continueCounting)
  {
    if (continueCounting == true)
    {
      mouseDownTime += 1f * Time.deltaTime;
      // Summing Time.deltaTime gives seconds, so 60 frames at 0.0167 s each reach 1 and clear the
      // keypad.
      if (mouseDownTime >= 1f)
      {
        FMCScreenRenderer.Instance.ClearKeypad();
        countMouseDownTime = false;
        mouseDownTime = 0f;
      }
    }
    else
      countMouseDownTime = false;
  }
}
