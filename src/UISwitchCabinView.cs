/*
 * Cycles the cabin through a list of canvases using the blackout transition controller, either
 * when the keybind is pressed or automatically at randomized intervals. Pressing the key turns
 * automatic switching off. A minute with no key, button or mouse movement turns it back on and
 * switches at once. Each switch schedules the next automatic one, while Start pushes the first far
 * into the future, so automatic cycling begins only after a switch has happened.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISwitchCabinView : MonoBehaviour
{
    [SerializeField] private KeyCode keybind = KeyCode.V;
    [SerializeField] private List<Canvas> avilableViews = new List<Canvas>();
    private Canvas currentCanvas=null;
    [SerializeField] private int viewIndex = 0;
    [SerializeField] private bool autoSwitch = true;
    [SerializeField] private float switchInterval = 30f;
    [SerializeField] private float nextAutoSwitchTime = 0f;
    [SerializeField] private float idleTime = 0f;

    private void Start()
    {
        nextAutoSwitchTime = 1e9f;
        viewIndex = 0;
        // Indexing an empty list here throws. The first canvas is treated as current, so the first
        // switch moves from index 0 to index 1.
        currentCanvas = avilableViews[viewIndex];
    }

    private void Update()
    {
        if (Input.GetKeyDown(keybind))
        {
            autoSwitch = false;
            SwitchView();
        }
        else if (autoSwitch == true)
        {
            AutoSwitchOverTime();
        }

        IdleTimer();
    }

    protected virtual void IdleTimer()
    {
        // idle time
        if (Input.anyKey)
        { idleTime = 0; }

        if (Input.GetAxis("Mouse X") != 0.0f)
        { idleTime = 0; }
            
        if (Input.GetAxis("Mouse Y") != 0.0f)
        { idleTime = 0; }

        // Any input resets the counter first and this frame's time is then added, so idle time
        // counts up from the last frame with input.
        idleTime += 1 * Time.deltaTime;

        // This only applies while automatic switching is off. At 60 seconds idle it resumes and
        // switches immediately.
        if (idleTime >= 60f
            && autoSwitch == false)
        {
            autoSwitch = true;
            SwitchView();
        }
    }

    protected virtual void SwitchView()
    {
        viewIndex++;

        // The index wraps past the end: with three views, index 2 advances to 3 and resets to 0.
        if (!(viewIndex < avilableViews.Count))
        {
            viewIndex = 0;
        }

        // The loop only finds the entry equal to viewIndex and acts on it once before returning.
        for (int i = 0; !(i > avilableViews.Count - 1); i++)
        {
            if (viewIndex == i)
            {
                UIChecklistEffect.Instance.Set_CL_Title("Switching View");

                UITransitionBlackoutController.instance.callerMode = UITransitionBlackoutController.TransitionMode.SwitchOff;
                UITransitionBlackoutController.instance.targetMode = UITransitionBlackoutController.TransitionMode.SwitchOn;

                UITransitionBlackoutController.instance.affectCallerActiveState = false;
                UITransitionBlackoutController.instance.affectCallerActiveState = false;

                UITransitionBlackoutController.instance.SetTargetCanvas(currentCanvas, avilableViews[i]);
                UITransitionBlackoutController.instance.Fire();
                currentCanvas = avilableViews[i];

                ScheduleNextAutoSwitch();
                
                return;
            }
        }
    }

    protected virtual void ScheduleNextAutoSwitch()
    {
        // The next switch falls uniformly within half an interval either side, so a 30 second
        // interval gives a gap of 15 to 45 seconds.
        nextAutoSwitchTime = Time.time + (switchInterval + Random.Range(-switchInterval / 2f, switchInterval / 2f));
    }

    protected virtual void AutoSwitchOverTime()
    {
        if (Time.time >= nextAutoSwitchTime)
        {
            if (autoSwitch == true)
                SwitchView();
        }
    }
}
