/*
 * Drives one FMC screen: title, page counter, keypad line, INOP overlay, wallpaper and brightness.
 * It also holds a static array of the FMCScreenUIElement readers found under it. Every keypad
 * write goes through SetKeypad, which upper-cases the text and clears the shared message flag. The
 * error and message helpers set that flag again and switch FMCDeletionSystem to ENTIRE deletion,
 * while ClearKeypad switches it to CHAR. Page numbers are reached statically through Instance and
 * clamped to 1..maxNumberOfPagesInPage. The screen starts at zero brightness and reacts to the
 * shutdown and page-loaded events.
 */
using System;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FMCScreenRenderer : MonoBehaviour
{
    // AN FMC CAN BE COMPRISED OF ONE OR MANY SCREENS.
    // AN FMC PAGE CAN BE LOADED TO MANY FMC SCREENS.
    public static FMCScreenRenderer Instance;

    [SerializeField] private string FMCEmptyLRString = "---.-/----";

    // Unity Inspector Properties
    [SerializeField] private TextMeshProUGUI pageTitleText;
    [SerializeField] private TextMeshProUGUI _pageCounterText;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] RectTransform INOPRect;
    [SerializeField] TextMeshProUGUI keypadText;
    [SerializeField] private char FMCNestedChar = '>';

    // Components where FMC will display content, but are not attached to the fmc screen.
    [SerializeField] private static FMCScreenUIElement[] buttonUIReaders = new FMCScreenUIElement[0]; // FMCScreenUIElement
    [SerializeField] Image _FMCPageWallpaperImage;

    #region Utilities

    public string GetFMCEmptyLRString()
    {
        return FMCEmptyLRString;
    }
    public char GetFMCNestedChar()
    {
        return FMCNestedChar;
    }

    #endregion
    /// <summary>
    /// Skips null entries and returns the first reader on the given side, or null.
    /// </summary>
    public static FMCScreenUIElement GetUIReader(FmclrButton.FmclrSide LRID)
    {
        foreach (FMCScreenUIElement reader in buttonUIReaders)
        {
            if (reader != null)
            {
                if (reader.ButtonLRSide != LRID)
                {
                    continue;
                }
                return reader;
            }
        }

        return null;
    }
    /// <summary>
    /// Returns the first reader whose channel matches, or null; unlike the side overload, entries
    /// are not null-checked.
    /// </summary>
    public static FMCScreenUIElement GetUIReader(FmclrButton.FmcFunc _chnl)
    {
        Debug.Log("Looking for a reader with channel: " + _chnl.ToString() + "...");
        bool hasReaders = buttonUIReaders.Length != 0;

        if (hasReaders)
        {
            foreach (FMCScreenUIElement reader in buttonUIReaders)
            {
                if (reader.GetDataChannel() == _chnl)
                {
                    // Make sure the reader has the right Data Channel for Autoload
                    return reader;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// The channel comes from the current page's mapping for that side, not from the reader itself.
    /// </summary>
    public FmclrButton.FmcFunc GetUIReaderDataChannel(FmclrButton.FmclrSide LRID)
    {
        FMCPage currentPage = FMCController.Instance.GetCurrentPage();

        return currentPage.GetFMCDataChannel(LRID);
    }
    /// <summary>
    /// The regex depends on whatever channel the current page assigns to the reader's side.
    /// </summary>
    public string GetUIReaderRegularExpression(FMCScreenUIElement _reader)
    {
        FmclrButton.FmcFunc _chnl = GetUIReaderDataChannel(_reader.ButtonLRSide);
        return FMCRegex.instance.GetChannelRegex(_chnl);
    }
    public FMCScreenUIElement[] GetButtonUIReaders()
    {
        return buttonUIReaders;
    }
    public FMCScreenUIElement GetButtonUIReader(FmclrButton.FmclrSide _side)
    {
        foreach (FMCScreenUIElement reader in GetButtonUIReaders())
        {
            if (reader.ButtonLRSide == _side)
            {
                return reader;
            }
        }
        return null;
    }
    public FMCScreenUIElement GetButtonUIReader(FmclrButton.FmcFunc channel)
    {
        foreach (FMCScreenUIElement reader in GetButtonUIReaders())
        {
            if (reader.GetDataChannel() == channel)
            {
                return reader;
            }
        }
        return null;
    }
    public TextMeshProUGUI GetPageTitleText()
    {
        return pageTitleText;
    }
    public TextMeshProUGUI GetPageCounterText()
    {
        return _pageCounterText;
    }
    public CanvasGroup GetCanvasGroup()
    {
        return _canvasGroup;
    }
    public void DisplayINOP(bool _show)
    {
        INOPRect.gameObject.SetActive(_show);
    }
    /// <summary>
    /// Clamped into range: with a maximum of 3, a request of 5 shows "3/3" and a request of 0 shows
    /// "1/3".
    /// </summary>
    public static void SetPageNumber(int pageNumber)
    {
        pageNumber = Mathf.Clamp(pageNumber, 1, Instance.maxNumberOfPagesInPage);
        Instance._pageNumber = pageNumber;
        Instance._pageCounterText.text = string.Format("{0}/{1}", Instance._pageNumber.ToString(), Instance.maxNumberOfPagesInPage);
    }
    public static int GetPageNumber()
    {
        return Instance._pageNumber;
    }
    public static void IncrementPageNumber()
    {
        // No wrap forward: at the last page the clamp keeps it there.
        SetPageNumber(Instance._pageNumber + 1);
    }
    public static void DecrementPageNumber()
    {
        // Wraps backward: with a maximum of 3, page 1 goes to page 3.
        if (Instance._pageNumber == 1)
        {
            SetPageNumber(Instance.maxNumberOfPagesInPage);
        }
        else SetPageNumber(Instance._pageNumber - 1);
    }
    public static void ResetPageNumber()
    {
        SetPageNumber(1);
        Debug.Log("Reset FMC page numbers.");
    }
    public string GetKeypadText()
    {
        // Returns cleaned text, so emptiness checks work on the cleaned string.
        return FMCStringUtility.CleanString(keypadText.text);
    }

    public void AppendKeypad(string text)
    {
        // Going through SetKeypad re-upper-cases the whole line and clears the message flag.
        SetKeypad(keypadText.text + text);
    }
    public void ClearKeypad() // AKA a type 2 error basicly
    {
        // Clearing returns deletion to single-character mode.
        SetKeypad(string.Empty);
        // Simple, systemic-fault (user error) qualification does not NEED a text reset.
        FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.CHAR);
    }
    public void SetKeypad(string text)
    {
        text = text.ToUpper();
        // Callers that show a message must set the flag after this call, because it is cleared
        // here.
        isDisplayingError = false;
        keypadText.text = text;   
    }
    public void SetKeypadFont(TMP_FontAsset font)
    {
        keypadText.font = font;
        Debug.Log("Keypad font set to: " + font.name);
    }
    /// <summary>
    /// Used for syntax check errors.
    /// </summary>
    /// <param name="er"></param>
    public void ThrowFMCError(string er)
    {
        string er_ = er.ToUpper();
        SetKeypad(er_);
        FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.ENTIRE);
        // Set after SetKeypad, which would otherwise clear it.
        isDisplayingError = true;
        Debug.LogError("FMC: "+er_);
    }
    /// <summary>
    /// Same as ThrowFMCError except it logs at info level instead of error.
    /// </summary>
    public void ThrowFMCMessage(string er)
    {
        string er_ = er.ToUpper();
        SetKeypad(er_);
        FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.ENTIRE);
        isDisplayingError = true;
        Debug.Log("FMC: "+er_);
    }
    /// <summary>
    /// Static, so it reflects the last keypad write on any renderer. It stays true until the next
    /// SetKeypad.
    /// </summary>
    static bool isDisplayingError = false;
    public static bool GetIsDisplayingFmcMessage()
    {
        return isDisplayingError;
    }
    /// <summary>
    /// Used for type 1 error, eg: 'Incorrect Format'.
    /// </summary>
    public void DisplayFormatErrorMessage()
    {
        Instance.SetKeypad(FMCInputManager.GetIncorrectInputMessage().ToUpper());
        FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.ENTIRE);
        isDisplayingError = true;
    }
    public void DisplayNotInDatabaseError()
    {
        Instance.SetKeypad(FMCInputManager.GetNotInDatabaseMessage().ToUpper());
        FMCDeletionSystem.SetDeletionMode(FMCDeletionSystem.NormalModeDeletionTarget.ENTIRE);
        isDisplayingError= true;
    }
    public Sprite GetFMCPageWallpaperSprite()
    {
        return _FMCPageWallpaperImage.sprite;
    }
    public void SetFMCWallpaperSprite(Sprite s)
    {
        _FMCPageWallpaperImage.sprite = s;
        Color c = _FMCPageWallpaperImage.color;
        // Alpha is 1 for a sprite and 0 for null, so an empty page shows no placeholder image.
        c.a = s != null ? 1 : 0;
        _FMCPageWallpaperImage.color = c;

        if (s != null) Debug.Log("Applied FMC Page Wallpaper sprite: " + s.name);
    }
    // Brightness Control
    public void SetScreenBrightness01(float brt)
    {
        _canvasGroup.alpha = brt;
    }
    public void AddScreenBrightness01(float brt)
    {
        float currentBrt = _canvasGroup.alpha;
        currentBrt += brt;
        // Clamped to 0..1: 0.9 plus 0.3 gives 1.0, and 0.2 minus 0.5 gives 0.
        currentBrt = Mathf.Clamp01(currentBrt);
        _canvasGroup.alpha = currentBrt;
    }
    public void FullyDimBrightness()
    {
        // Subscribed to shutdown in Start, so the screen goes dark when the FMC shuts down.
        Instance.SetScreenBrightness01(0);
    }
    [SerializeField] TextMeshProUGUI FMC_LoadingScreen_text;
    public TextMeshProUGUI GetFMCLoadingText()
    {
        return FMC_LoadingScreen_text;
    }
    [SerializeField] Canvas FMC_splash_canvas;
    public Canvas GetFMCSplashCanvas() { return FMC_splash_canvas; }
    [SerializeField] Canvas FMC_main_canvas;
    public Canvas GetFMCMainCanvas() { return FMC_main_canvas; }
    private void Awake()
    {
        Instance = this;
        // GetComponentsInChildren without includeInactive only finds readers on active objects.
        buttonUIReaders = GetComponentsInChildren<FMCScreenUIElement>();
        keypadText.text = "";
    }
    void Start()
    {
        // The screen stays dark until something raises the brightness.
        SetScreenBrightness01(0);
        FMCStarter.OnFMCShutdown += FullyDimBrightness;
        FMCPageManager.OnFMCPageLoaded += DisplayINOPOnPageLoad;
    }
    private void OnDestroy()
    {
        FMCStarter.OnFMCShutdown -= FullyDimBrightness;
        FMCPageManager.OnFMCPageLoaded -= DisplayINOPOnPageLoad;
    }

    private void DisplayINOPOnPageLoad(FMCPage page)
    {
        // Each page load shows or hides INOP from that page's flag.
        Instance.DisplayINOP(page.INOP);
    }

    public int _pageNumber = 1;
    /// <summary>
    /// Written by FMCPageManager during loads and used as the upper clamp bound.
    /// </summary>
    public int maxNumberOfPagesInPage = 1;

    public bool KeypadHasContent()
    {
        // Also true while an error or message is shown.
        return GetKeypadText() != "";
    }
    public static bool GetKeypadHasUserContent()
    {
        // True only for typed input: a displayed error or message does not count.
        bool hasText = Instance.GetKeypadText() != "";
        bool hasNoMessage = !GetIsDisplayingFmcMessage();
        return hasText && hasNoMessage;
    }
}
