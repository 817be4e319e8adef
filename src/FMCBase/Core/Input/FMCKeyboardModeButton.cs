/*
 * Turns keyboard typing on and off for the flight computer keypad. A click flips the shared
 * FMCInputManager.keyboardInputActive flag and shows the new state on the keypad. It also sets
 * ENTIRE deletion mode, so the next typed key replaces that message. Each frame while the flag is
 * on, the names of keys pressed that frame are added to the keypad.
 */
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using UnityEngine;

public class FMCKeyboardModeButton : MonoBehaviour, IFMCClickable
{
  public static FMCKeyboardModeButton instance;

  private void Awake()
  {
    instance = this;
    gameObject.AddComponent<BoxCollider>();
  }

  private void Update()
  {
    ListenToKeyboard();
  }

  public void PerformClick()
  {
    // The flag is static, so every reader of FMCInputManager sees the change.
    FMCInputManager.keyboardInputActive = !FMCInputManager.keyboardInputActive;
    FMCScreenRenderer.Instance.SetKeypad("KEYBOARD MODE " + (FMCInputManager.keyboardInputActive ? "ACTIVE" : "INACTIVE") + ".");
    FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.ENTIRE);
  }

  protected virtual void ListenToKeyboard()
  {
    if (FMCInputManager.keyboardInputActive)
    {
      bool isMouseClick = Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1);
      // A frame with a mouse button press is skipped, so clicking on-screen buttons does not also
      // type.
      if (isMouseClick) return;

      if (Input.anyKey)
      {
        if (FMCDeletionSystem.GetDeletionMode() == FMCDeletionSystem.NormalModeDeletionTarget.ENTIRE)
        {
          FMCScreenRenderer.Instance.ClearKeypad();
        }

        // Checks every KeyCode value each frame. After "Alpha" is removed, only names of three
        // characters or fewer are added: Alpha5 gives "5" and A gives "A", but Space is skipped.
        foreach (KeyCode vKey in System.Enum.GetValues(typeof(KeyCode)))
        {
          if (Input.GetKeyDown(vKey))
          {
            string key = vKey.ToString().Replace("Alpha", ""); //Digit keys are named Alpha0..Alpha9.
            if (key.Length > 3) //Long key names. Add more exceptions here as you deem fit.
              continue;
            FMCController.Instance.GetFMCRenderer().AppendKeypad(key);
          }
        }
      }
    }
  }
}
