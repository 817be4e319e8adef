/*
 * Moves a UI button toward an offset position while the pointer hovers it and eases it back on
 * exit, one step per frame. Hovering also fills and expands the shared UIButtonDescription box
 * with this button's title and description, and leaving forces that box off. Clicking raises the
 * static OnFMCUIButtonPressed event with this button unless it is passive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

//Base class for buttons that use a rect transform (eg. UI)
public class FMCUIButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IFMCClickable
{
    [SerializeField] private string buttonTitle = "unnamed";

    [SerializeField] private bool useDescriptionUI = true;
    [SerializeField] [TextArea(16, 16)] private string buttonDescription = "";

    [SerializeField] protected float highlightSizeMulti = 1.2f;
    public float descriptionBoxSizeMulti = 1f;

    private RectTransform rectT;
    [SerializeField] protected float posLerpSpeed = 10.2f;
    /// <summary>
    /// The Vector3 literal converts to the Vector2 (0, 15), dropping z; this offset is added to
    /// originalPos while highlighted.
    /// </summary>
    [SerializeField] protected Vector2 highlightPos = new Vector3(0, 15);
    protected Vector2 originalPos;

    protected bool highlighted = false;

    [SerializeField] protected bool passiveButton = false;

    #region ENCAPSULATION UTILS
    public string GetButtonTitle()
    {
        return buttonTitle;
    }
    public void SetButtonTitle(string buttonTitle)
    {
        this.buttonTitle = buttonTitle;
    }

    public string GetButtonDescription()
    {
        return buttonDescription;
    }

    public void SetButtonDescription(string description)
    {
        buttonDescription = description;
    }
    #endregion

    public static event System.Action<FMCUIButton> OnFMCUIButtonPressed;

    protected virtual void Awake()
    {
        rectT = GetComponent<RectTransform>();
        // The resting position is captured once here, so TranslatePos always eases back toward the
        // anchored position the button had at Awake.
        originalPos = rectT.anchoredPosition;
    }
    protected virtual void Start()
    {
    }
    protected virtual void Update()
    {
        TranslatePos();    
    }
    protected virtual void OnDestroy() { }


    public virtual void PerformClick()
    {
        if (passiveButton) return;
        OnFMCUIButtonPressed?.Invoke(this);
        Debug.Log("Clicked " + buttonTitle + " Button.");
    }


    #region UI FUNCTIONS
    protected virtual void TranslatePos()
    {
        if (rectT == null) return;
        Vector2 targetPos = (highlighted) ? originalPos + highlightPos : originalPos;
        // The lerp factor is posLerpSpeed times frame time: at 10.2 and 60 fps it is about 0.17,
        // so each frame covers roughly 17% of the remaining distance and the motion slows near the
        // target.
        rectT.anchoredPosition = Vector2.Lerp(rectT.anchoredPosition, targetPos, posLerpSpeed * Time.deltaTime);
    }
    #endregion



    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        highlighted = true;
        if(!passiveButton && useDescriptionUI) ConfigureDescriptionBoxUI(highlighted);
    }
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        highlighted = false;
        if (!passiveButton && useDescriptionUI) ConfigureDescriptionBoxUI(highlighted);
    }

    protected virtual void ConfigureDescriptionBoxUI(bool expand)
    {
        if (expand)
        {
            // Requires UIButtonDescription.instance to be set; the box's multiplier is set from
            // this button so its expanded height scales per button.
            UIButtonDescription.instance.GetTitleTextMesh().text = GetButtonTitle();
            UIButtonDescription.instance.GetContentTextMesh().text = GetButtonDescription();

            UIButtonDescription.instance.sizeExpandedMulti = descriptionBoxSizeMulti;
        }
        else
        {
            // Forcing off keeps the box collapsed for its cooldown, even if another button asks it
            // to expand right away.
            UIButtonDescription.instance.ForceOff();
        }

        UIButtonDescription.instance.SetExpand(expand);
    }
}
