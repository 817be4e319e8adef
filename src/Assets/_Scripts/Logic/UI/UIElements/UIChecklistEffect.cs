/*
 * Animates a checklist window whose items are crossed off by shrinking the bottom padding of a
 * mask, 11 px per item over 9 items. Update reads the reset flag and the F2, Up and Down keys. It
 * then eases the outer window mask open or closed, and while autoRead is on it ticks the next item
 * each time the jittered interval elapses. Count changes and the open, close and reset calls are
 * reported through the static OnChecklistStateChange event. Awake deactivates the GameObject, so
 * Update runs only after something activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIChecklistEffect : MonoBehaviour
{
    public static UIChecklistEffect Instance;

    public static event System.Action<ChecklistUpdateMode> OnChecklistStateChange;

    [SerializeField]
    private TextMeshProUGUI CL_title_textMesh;
    [SerializeField] private string CL_title = "Takeoff Checklist";

    [SerializeField] private RectMask2D _CL_Rect_Mask;
    [SerializeField] private RectMask2D _CL_CrossedItem_Rect_Mask;
    /// <summary>
    /// Bottom paddings in pixels: 170 is the outer mask's collapsed value and 110 is the
    /// crossed-item mask's value with no item ticked.
    /// </summary>
    private float CL_wrapper_collapsed_padding = 170, CL_Items_collapsed_padding = 110;

    protected bool isReadingCL = false;
    public void Set_CL_Title(string title)
    {
        CL_title = title;
        CL_title_textMesh.text = CL_title;
    }

    public bool Get_CL_Opened()
    {
        return isReadingCL;
    }

    #region MAIN LOGIC
    public bool autoRead = true;
    public bool autoClose = true;
    [SerializeField]
    private bool reset = false;
    

    public float itemMaskMarginPixels = 10;
    public float itemReadInterval = 0.0555f;
    public CLWindowVisibility windowVisibility = CLWindowVisibility.Auto;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);    
    }
    void Start()
    {
        // Start turns auto-reading off, but ResetCL turns it back on, so the first F2 press starts
        // automatic ticking.
        autoRead = false;
        isReadingCL = false;
    }
    void Update()
    {
        if (reset)
        {
            ResetCL();
            reset = false;
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            isReadingCL = !isReadingCL;
            ResetCL();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            UnTickItem();
        }
        else if(Input.GetKeyDown(KeyCode.DownArrow))
        {
            TickNextItem();
        }
        
        // In Auto mode the window stays open only while reading and items remain; after the last
        // tick it collapses if autoClose is set.
        CL_Expansion(isReadingCL && itemsRemaining > 0);
        AutoReadNext(autoRead);

    }


    /// <summary>
    /// Tick next item in checklist.
    /// </summary>
    protected virtual void TickNextItem()
    {
        if (itemsRemaining <= 0) return;
        // Each tick removes 11 px of bottom padding: from the reset value of 110, nine ticks leave
        // 11 px and zero items remaining.
        Append_CL_Item_Padding(-(11));
        AppendItemsRemaining(-1);
        ScheduleNextTick(itemReadInterval, true);
    }
    /// <summary>
    /// Un-tick the last item in checklist.
    /// </summary>
    protected virtual void UnTickItem()
    {
        Append_CL_Item_Padding(+(11));
        AppendItemsRemaining(+(1));
        // The count is raised and the event fired before this clamp, so unticking at the full
        // count of 9 still reports Progress while the count stays 9.
        itemsRemaining = Mathf.Clamp(itemsRemaining, 0, CL_item_count);
        ScheduleNextTick(itemReadInterval, true);
    }

    /// <summary>
    /// Use number to add to the remaining items.
    /// </summary>
    protected virtual void AppendItemsRemaining(int count = -1)
    {
        // -9999 and 9999 are sentinels that set the count to full or to zero without raising any
        // event; any other value is added and reports Complete at zero or below, otherwise
        // Progress.
        if (count == -9999)
        {
            itemsRemaining = CL_item_count;
        }
        else if (count == 9999)
        {
            itemsRemaining = 0;
        }
        else
        {
            itemsRemaining += count;

            if (itemsRemaining <= 0)
            {
                OnChecklistStateChange?.Invoke(ChecklistUpdateMode.Complete);
            }
            else
            {
                OnChecklistStateChange?.Invoke(ChecklistUpdateMode.Progress);
            }
        }
    }
    /// <summary>
    /// Use pixel measure to apply to padding.
    /// </summary>
    protected virtual void Append_CL_Item_Padding(float pad)
    {
        Vector4 rectPad = _CL_CrossedItem_Rect_Mask.padding;
        rectPad.y += pad;
        // The crossed-item padding stays within 0 to 110, so extra ticks or unticks cannot push
        // the mask past either end.
        rectPad.y = Mathf.Clamp(rectPad.y, 0, CL_Items_collapsed_padding);

        _CL_CrossedItem_Rect_Mask.padding = rectPad;
    }
    /// <summary>
    /// Lerp the vertical padding.
    /// </summary>
    protected virtual void LerpCLBoxPad(float val)
    {
        Vector4 rectPad = _CL_Rect_Mask.padding;
        // Each frame moves the padding a fraction of 10 times frame time of the remaining gap,
        // about 0.17 at 60 fps.
        rectPad.y = Mathf.Lerp(rectPad.y, val, 10 * Time.deltaTime);

        _CL_Rect_Mask.padding = rectPad;
    }
    protected virtual void CL_Expansion(bool reading)
    {
        // Auto follows the reading flag and autoClose; Open and Closed set the window's state
        // whatever the reading flag is.
        if (windowVisibility == CLWindowVisibility.Auto)
        {
            if (reading)
            {
                LerpCLBoxPad(0);
            }
            else
            {
                if (autoClose)
                {
                    LerpCLBoxPad(CL_wrapper_collapsed_padding);
                }
                else
                {
                    LerpCLBoxPad(0);
                }
            }
        }
        else if (windowVisibility == CLWindowVisibility.Open)
        {
            LerpCLBoxPad(0);
        }
        else if (windowVisibility == CLWindowVisibility.Closed)
        {
            LerpCLBoxPad(CL_wrapper_collapsed_padding);
        }
    }

    private int CL_item_count = 9;
    private int itemsRemaining = 9;

    private float nextItemReadTime = 0;

    float defaultBottomPadding = 102;


    /// <summary>
    /// Start the checklist.
    /// </summary>
    public void Run_CL()
    {
        isReadingCL = true;
        OnChecklistStateChange?.Invoke(ChecklistUpdateMode.Opened);
        if (autoRead) OnChecklistStateChange?.Invoke(ChecklistUpdateMode.Start);
    }

    /// <summary>
    /// Close the checklist.
    /// </summary>
    public void Close_CL()
    {
        isReadingCL = false;
        OnChecklistStateChange?.Invoke(ChecklistUpdateMode.Closed);
    }

    /// <summary>
    /// Reset the checklist.
    /// </summary>
    public virtual void ResetCL()
    {
        //FULL RESET:
        CL_Reset_Items();
        autoRead = true;
        autoClose = true;
        // ResetCL also re-enables autoRead and autoClose, so a reset resumes automatic ticking
        // from the first item.
        OnChecklistStateChange?.Invoke(ChecklistUpdateMode.Reset);
    }

    /// <summary>
    /// Complete the checklist.
    /// </summary>
    protected virtual void CompleteCL()
    {
        ResetCL();
        // ResetCL runs first because it refills the count; the 9999 sentinel then sets it to zero
        // without raising Progress or Complete.
        AppendItemsRemaining(9999);
    }

    /// <summary>
    /// Reset all checklist items.
    /// </summary>
    protected virtual void CL_Reset_Items()
    {
        Vector4 rectPad = _CL_CrossedItem_Rect_Mask.padding;
        rectPad.y = CL_Items_collapsed_padding;
        _CL_CrossedItem_Rect_Mask.padding = rectPad;
        AppendItemsRemaining(-9999);
        // Scheduling here delays the first automatic tick after a reset by about one read
        // interval.
        ScheduleNextTick(itemReadInterval, true);
    }
    /// <summary>
    /// Read the next checklist item if applicable.
    /// </summary>
    protected virtual void AutoReadNext(bool autoReadOn)
    {
        if(Time.time >= nextItemReadTime && autoRead)
        {
            // With none left and autoClose on, reading stops; TickNextItem then returns at once,
            // so no further events or rescheduling happen.
            if(itemsRemaining <= 0 && autoClose)
            {
                isReadingCL = false;
            }
            TickNextItem();
        }
    }
    /// <summary>
    /// Schedule next time a tick changes.
    /// </summary>
    protected virtual void ScheduleNextTick(float timeAfter, bool addRandom = true)
    {
        nextItemReadTime = Time.time + timeAfter;
        // Adds up to ±10% of itemReadInterval: with 0.0555 s, the next tick lands 0.04995 to
        // 0.06105 s later.
        if (addRandom) nextItemReadTime += Random.Range(-(itemReadInterval * 0.1f), itemReadInterval * 0.1f);
    }

    #endregion
    /// <summary>
    /// Opened and Start are raised by Run_CL, Closed by Close_CL, Reset by ResetCL, and Progress or
    /// Complete by AppendItemsRemaining.
    /// </summary>
    public enum ChecklistUpdateMode
    {
        Opened, Closed, 
        Start,
        Progress,//Could be more than 1 integer of progress.
        Complete,
        Reset
    }
    public enum CLWindowVisibility
    {
        Open,
        Closed,
        Auto//Controlled by bool
    }
}
