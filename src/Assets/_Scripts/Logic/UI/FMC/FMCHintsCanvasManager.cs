/*
 * Shows a hints canvas while the FMC animation controller reports the Floating state and hides it
 * in every other state. Subclasses can fill the label and content texts and attach a proceed
 * action to the submit button; pressing it runs that action and then hides the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FMCHintsCanvasManager : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private TextMeshProUGUI _hintsLabelText;
    [SerializeField] private TextMeshProUGUI _hintsContentText;
    [SerializeField] private Button _hintsSubmitButton;
    void Awake()
    {
        // Replaces any inspector-assigned canvas with the one on this GameObject, so a Canvas
        // component must be present here.
        _canvas = GetComponent<Canvas>();
    }

    // Start is called before the first frame update
    void Start()
    {
        FMCAnimationController.OnProceedToFMCAnimation += OnProceedToFMCAnimation;
    }
    void OnDestroy()
    {
        // The event is static, so unsubscribing stops it from calling into this destroyed
        // component.
        FMCAnimationController.OnProceedToFMCAnimation -= OnProceedToFMCAnimation;
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    protected virtual void OnProceedToFMCAnimation(FMCAnimationController.FMCAnimationState state)
    {
        ToggleHintsCanvas((state == FMCAnimationController.FMCAnimationState.Floating));
    }

    protected virtual void ToggleHintsCanvas(bool visible)
    {
        _canvas.enabled = visible;
    }

    protected virtual void SetHintsBoxText(string label, string content, UnityEngine.Events.UnityAction proceedAction = null)
    {
        _hintsLabelText.text = label;
        _hintsContentText.text = content;

        if(proceedAction != null)
        {
            // Listeners are replaced only when an action is given; with null the button keeps its
            // earlier handlers. The proceed action is added first, so it runs before the canvas is
            // hidden.
            _hintsSubmitButton.onClick.RemoveAllListeners();
            _hintsSubmitButton.onClick.AddListener(proceedAction);
            _hintsSubmitButton.onClick.AddListener(OnHintsBoxSubmitClickedListenerSelf);
        }
    }


    protected virtual void OnHintsBoxSubmitClickedListenerSelf()
    {
        _canvas.enabled = false;
    }
}
