/*
 * Drives a singleton description box that grows to an expanded height while requested and shrinks
 * to a collapsed height otherwise, fading with its size. Each Update eases targetSizePixels toward
 * the chosen height, applies it to the rect, hides the wrapper near the collapsed size and sets
 * both canvas groups' alpha from the ratio of current to expanded height. ForceOff overrides any
 * expand request until a cooldown ends. The static helpers fill the title and content from an
 * FmclrButton's screen element and data element.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(CanvasGroup))]
public class UIButtonDescription : MonoBehaviour
{
    public static UIButtonDescription instance;

    [SerializeField]
    private RectTransform rectT;
    [SerializeField]
    private RectTransform wrapperRect;

    [SerializeField]
    private CanvasGroup cgroup;
    [SerializeField]
    private CanvasGroup descriptionCanvGroup;

    [SerializeField][Range(25, 1080)] private float targetSizePixels = 540;

    [SerializeField] private float lerpRate = 10;

    [SerializeField] private float sizeExpandedPixels = 275;
    public float sizeExpandedMulti = 1;
    [SerializeField] private float sizeCollapsedPixels = 25;

    [SerializeField] private bool expand = false;
    [SerializeField] private bool forcedOff = false;
    [SerializeField] private float forcedOffInterval = 3;
    [SerializeField] private float forcedOffResetTime = 999;

    [SerializeField]
    private TextMeshProUGUI titleTextMesh, contentTextMesh;

    protected bool GetExpanded()
    {
        return (expand && !forcedOff);
    }
    public void SetExpand(bool expanded)
    {
        expand = expanded;
    }

    public void ForceOff()
    {
        forcedOff = true;
        // Until Time.time reaches this value GetExpanded returns false; with the 3-second default,
        // a ForceOff at 10 s keeps the box collapsed until 13 s.
        forcedOffResetTime = Time.time + forcedOffInterval;
    }

    public TextMeshProUGUI GetTitleTextMesh()
    {
        return titleTextMesh;
    }
    public TextMeshProUGUI GetContentTextMesh()
    {
        return contentTextMesh;
    }



    void Awake()
    {
        instance = this;
        cgroup = GetComponent<CanvasGroup>();
    }

    protected virtual void Update()
    {
        ControlExpansion(GetExpanded());
        rectT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, targetSizePixels);
        //Fix wrapper:
        wrapperRect.gameObject.SetActive(targetSizePixels > sizeCollapsedPixels + 0.1f);
        // Example: at the default 275 px with multiplier 1, the collapsed 25 px gives alpha about
        // 0.09 and the full height gives 1.
        descriptionCanvGroup.alpha = targetSizePixels / (sizeExpandedPixels * sizeExpandedMulti);
        cgroup.alpha = targetSizePixels / (sizeExpandedPixels * sizeExpandedMulti);
    }

    protected virtual void ControlExpansion(bool expanded)
    {
        // The lerp factor is lerpRate times frame time, so the height approaches the target by a
        // fraction each frame and generally does not reach it exactly; the 0.1 px margin in Update
        // lets the wrapper hide once the height is that close to the collapsed size.
        targetSizePixels = Mathf.Lerp(targetSizePixels, 
            (GetExpanded())? sizeExpandedPixels * sizeExpandedMulti: sizeCollapsedPixels, lerpRate * Time.deltaTime);
        ResetForcedOffAfterCooldown();
    }

    protected virtual void ResetForcedOffAfterCooldown()
    {
        if (Time.time >= forcedOffResetTime) forcedOff = false;
    }

    #region STATIC

    /// <summary>
    /// Opens the FMCLR description UI with a button's data.
    /// </summary>
    public static void ConfigureFMCLRDescription(FmclrButton _fmcLRButton)
    {
        if (_fmcLRButton != null && FmclrButton.DisplayFmclrDescriptions)
        {
            FmclrButton.FmclrSide _side = _fmcLRButton.GetFmclrid();
            FMCScreenUIElement screenUIElement = FMCScreenRenderer.GetUIReader(_side);
            FMCDataElement descriptionElement = FMCDataRelay.GetFMCDataElement(_side);
            // Without a screen element the method returns before touching the texts or the
            // expansion state.
            if (screenUIElement == null) return;

            SetDescriptionTitle(screenUIElement.GetMainText());
            if (descriptionElement != null)
            {
                SetDescriptionBox(descriptionElement.GetFMCDataElementDescription());
            }
            else
            {
                SetDescriptionBox("No specific description found for this LR button.");
            }

            // Expansion is requested only when the main text is non-empty, so an empty screen line
            // leaves the box collapsing even though its texts were updated.
            if (instance != null) instance.SetExpand((_fmcLRButton != null && screenUIElement.GetMainText() != ""));
        }
        else
        {
            // When descriptions are off or no button is given, the only effect is clearing the
            // remembered highlighted button.
            if (lastHighlightedFMCLRButton != null)
            {
                lastHighlightedFMCLRButton = null;
            }
        }
    }
    protected static void SetDescriptionBox(string content)
    {
        if (instance != null) instance.GetContentTextMesh().text = content;
    }
    protected static void SetDescriptionTitle(string title)
    {
        if(instance != null)
        {
            // Rich-text tags are stripped from the title before display.
            instance.GetTitleTextMesh().text = FMCStringUtility.RemoveRichText(title);
        }
    }
    private static FmclrButton lastHighlightedFMCLRButton;
    #endregion
}
