/*
 * Runs a fade-to-black transition between UI canvases. Fire records the target canvas in a history
 * list, turns on the overlay and raises the fade target to opaque. Update eases the overlay alpha
 * toward that target each frame. Once the overlay is nearly opaque, CheckTransitionFinished
 * switches the target and caller canvases by their modes and starts fading back out.
 * SetTargetCanvas and the mode fields must be set before Fire, and F1 steps back through the
 * history.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UITransitionBlackoutController : MonoBehaviour
{
    public static UITransitionBlackoutController instance;
    [SerializeField] private Canvas canvas;
    [SerializeField] private GraphicRaycaster canvasRaycaster;
    [SerializeField] private Image image;
    [SerializeField] private Image loadingImage;
    /// <summary>
    /// Canvases in the order they were shown; Fire appends the target each time, so entries can
    /// repeat.
    /// </summary>
    private List<Canvas> canvasHistory = new List<Canvas>();

    [SerializeField] private float lerpRate= 10.0f;
    private float targetAlpha01 = 0.0f;
    public enum TransitionMode { SwitchOn, SwitchOff, Toggle }
    public TransitionMode targetMode = TransitionMode.SwitchOn;
    public bool affectTargetActiveState = false;
    public TransitionMode callerMode = TransitionMode.SwitchOff;
    public bool affectCallerActiveState = false;
    
    [SerializeField] protected Canvas lastCallCanvas;
    [SerializeField] protected Canvas targetCanvas;

    [SerializeField] private UIChecklistEffect CLScript;
    
    public void AddToHistory(Canvas shownCanvas)
    {
        canvasHistory.Add(shownCanvas);
    }

    public Canvas GetLastHistory(int offset=0)
    {
        // offset 0 gives the newest entry and 1 the one before it; an index outside the list
        // throws ArgumentOutOfRangeException.
        return canvasHistory[(canvasHistory.Count - 1)-offset];
    }

    public void SetTargetCanvas(Canvas current, Canvas target)
    {
        lastCallCanvas = current;
        targetCanvas = target;
    }

    public Canvas GetTargetCanvas()
    {
        return targetCanvas;
    }

    private void Awake()
    {
        instance = this;
        image = GetComponent<Image>();
        // The overlay uses the parent's canvas, not this object's, and starts hidden.
        canvas = transform.parent.GetComponent<Canvas>();
        canvas.enabled = false;

        canvasRaycaster = transform.parent.GetComponent<GraphicRaycaster>();
    }

    private void Update()
    {
        Color c = image.color;
        // Mathf.Lerp clamps t to 1, so each frame covers lerpRate*deltaTime of the remaining gap:
        // at 60 fps with a rate of 10 that is about 17%, reaching 0.99 from 0 in roughly 25
        // frames.
        c.a = Mathf.Lerp(c.a, targetAlpha01, lerpRate * Time.deltaTime);
        image.color = c;
        loadingImage.fillAmount = c.a;
        CheckTransitionFinished();

        // Needs at least two entries: with history [A, B], B becomes the caller and A the target,
        // and Fire then appends A, giving [A, B, A].
        if (Input.GetKeyDown(KeyCode.F1) && canvasHistory.Count > 1)
        {
            SetTargetCanvas(canvasHistory[canvasHistory.Count - 1], canvasHistory[canvasHistory.Count - 2]);

            targetMode = TransitionMode.SwitchOn;
            affectTargetActiveState = true;
            callerMode = TransitionMode.SwitchOff;

            Fire();
        }
    }

    protected virtual void CheckTransitionFinished()
    {
        if (targetCanvas != null)
        {
            // Canvases are swapped only while the screen is almost fully black, so the switch is
            // hidden behind the overlay.
            if (image.color.a >= 0.99f)
            {
                switch(targetMode)
                {
                    case TransitionMode.SwitchOn:
                        targetCanvas.enabled = true;
                        break;

                    case TransitionMode.SwitchOff:
                        targetCanvas.enabled = false;
                        break;

                    case TransitionMode.Toggle:
                        targetCanvas.enabled = !targetCanvas.enabled;
                        break;
                }

                // Optionally makes the GameObject's active state follow the canvas's enabled flag.
                if (affectTargetActiveState)
                {
                    targetCanvas.gameObject.SetActive(targetCanvas.enabled);
                }

                switch (callerMode)
                {
                    case TransitionMode.SwitchOn:
                        lastCallCanvas.enabled = true;
                        break;

                    case TransitionMode.SwitchOff:
                        lastCallCanvas.enabled = false;
                        break;

                    case TransitionMode.Toggle:
                        lastCallCanvas.enabled = !lastCallCanvas.enabled;
                        break;
                }

                if (affectCallerActiveState)
                {
                    lastCallCanvas.gameObject.SetActive(lastCallCanvas.enabled);
                }

                // Starts the fade back out; once alpha drops below 0.99, this block stops running.
                ResetTransition();
            }
        }
    }

    public virtual void Fire()
    {
        canvas.enabled = true;
        canvasHistory.Add(targetCanvas);
        targetAlpha01 = 1.0f;
        canvasRaycaster.enabled = true;

        if (CLScript.Get_CL_Opened())
            CLScript.Close_CL();
        else
            CLScript.Run_CL();

        CLScript.ResetCL();
    }

    protected virtual void ResetTransition()
    {
        targetAlpha01 = 0.0f;
        canvasRaycaster.enabled = false;
    }

    /// <summary>
    /// Unlike ResetTransition, this also clears the alpha at once instead of fading it.
    /// </summary>
    protected virtual void ResetForced()
    {
        ResetTransition();
        Color c = image.color;
        c.a = 0;
        image.color = c;
    }
}
