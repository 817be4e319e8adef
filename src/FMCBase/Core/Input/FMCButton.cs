/*
 * Base clickable FMC button that adds a BoxCollider on Awake and clicks itself on the frame its
 * keybind key goes down, unless it is locked. Subclasses override PerformClick and use the lock
 * flag and timing fields.
 */
using FMC_New_Frontend.Core.CAD_Input_Management;
using UnityEngine;

public class FMCButton : FMCUIButton, IFMCClickable, IFMCButton
{
  protected bool locked = false;
  [SerializeField]
  private KeyCode keybind;
  protected float lockIntervalSeconds = 3f;
  protected float lastLockTime = 999f;

  protected override void Awake()
  {
    gameObject.AddComponent<BoxCollider>();
  }

  protected override void Update()
  {
    base.Update();
    PerformClickOnKeyboardInput();
  }

  //By default, everything that inherits this function can be clicked.
  public override void PerformClick()
  {
    base.PerformClick(); //call eventual parent implementations
  }

  protected virtual void UpdateLockState()
  {
    // This unlocks once lockIntervalSeconds (3 s) have passed since lastLockTime, so with the
    // starting value of 999 it waits until Time.time exceeds 1002.
    if (Time.time > lastLockTime + lockIntervalSeconds)
    {
      if (locked)
      {
        locked = false;
      }
    }
  }

  protected virtual void PerformClickOnKeyboardInput()
  {
    if (locked == true)
    { Debug.LogError("Keyboard input called a locked FMC button. aborting."); return; }

    if (Input.GetKeyDown(keybind))
    {
      PerformClick();
    }
  }
}
