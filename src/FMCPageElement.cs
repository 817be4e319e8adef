/*
 * Defines an FMC page element as an asset holding its channel, left/right side, optional subpage,
 * font settings, colours and display strings. A static array caches every element loaded from one
 * Resources folder. GetFMCPageElement fills that array lazily on first use and then finds elements
 * by channel. The other methods expose the serialized fields, and GetEnableCopying and
 * OverrideDefaultFMCFont derive booleans from them.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Used for defining FMC page properties, and other data associated with managing data, characters, numerical data, and string output, on any FMCPage
/// </summary>
[CreateAssetMenu(fileName = "FMCPageElement", menuName = "FMC/Pages/FMCPageElement")]
public class FMCPageElement : ScriptableObject
{
    [SerializeField] private FMCPage ownerPage = null;

    [SerializeField] private FmclrButton.FmcFunc _Channel = FmclrButton.FmcFunc.None;
    [SerializeField] private bool enableCopying = true;
    [SerializeField] private FmclrButton.FmclrSide _LR_ID;
    [SerializeField] private FMCPage _Subpage = null;

    [SerializeField] private bool bracketed = false;

    [SerializeField] private TMP_FontAsset TMPFontOverride = null;
    [SerializeField] private float _fontSize = 24;

    [SerializeField] private string _Title = "<LR_TITLE>";

    [SerializeField]
    private string emptyString = "---.--";

    [SerializeField]
    private string _Color = "white";

    [SerializeField]
    private string _subColor = "yellow";

    [SerializeField]
    private string _errorColor = "grey";

    [TextArea (16,16)]
    [SerializeField]
    private string _descriptionText = "Type a description for this FMC Page Element...";

    /// <summary>
    /// Shared by all callers; it stays empty until CacheAllFMCPagesElements runs.
    /// </summary>
    public static FMCPageElement[] elements = new FMCPageElement[0];

    /// <summary>
    /// Loads every element asset under the folder and hands the same array to both the static cache
    /// and the out parameter.
    /// </summary>
    public static void CacheAllFMCPagesElements(out FMCPageElement[] cache)
    {
        FMCPageElement[] _allCachedFMCPageElements = Resources.LoadAll<FMCPageElement>("Self Load/FMC ScriptableObjects/FMC Page Properties/");
        elements = _allCachedFMCPageElements;
        cache = _allCachedFMCPageElements;
        Debug.Log($"Cached {_allCachedFMCPageElements.Length} FMC page elements total.");
    }

    /// <summary>
    /// Returns the first cached element whose channel equals the argument, in load order, or null
    /// if none match; if the folder holds no elements, the load is retried on every call.
    /// </summary>
    public static FMCPageElement GetFMCPageElement(FmclrButton.FmcFunc channel)
    {
        // Just checking, if we don't have any cached, we may have missed it, so cache it
        if (elements.Length == 0)
        { CacheAllFMCPagesElements(out FMCPageElement[] _unused); }

        foreach (FMCPageElement _element in elements)
        {
            if (_element._Channel == channel)
                return _element;
        }

        return null;
    }

    public FMCPage GetOwnerPage()
    { return ownerPage; }

    public FmclrButton.FmclrSide GetLRID()
    { return this._LR_ID; }

    public FmclrButton.FmcFunc GetChannel()
    { return this._Channel; }

    /// <summary>
    /// Copying is reported off whenever a subpage is assigned, even if enableCopying is ticked.
    /// </summary>
    public bool GetEnableCopying()
    { return this.enableCopying && GetSubpage() == null; }

    public FMCPage GetSubpage()
    { return _Subpage; }

    public bool Bracketed()
    { return this.bracketed; }

    /// <summary>
    /// True only for FP1 to FP6; every other channel, including None, gives false.
    /// </summary>
    public static bool IsFlightPlanRouteElement(FmclrButton.FmcFunc channel)
    {
        bool ch1 = channel == FmclrButton.FmcFunc.FP1;
        bool ch2 = channel == FmclrButton.FmcFunc.FP2;
        bool ch3 = channel == FmclrButton.FmcFunc.FP3;
        bool ch4 = channel == FmclrButton.FmcFunc.FP4;
        bool ch5 = channel == FmclrButton.FmcFunc.FP5;
        bool ch6 = channel == FmclrButton.FmcFunc.FP6;

        return ch1 | ch2 | ch3 | ch4 | ch5 | ch6;
    }

    /// <summary>
    /// Only checks that a font asset is assigned; the font itself is not returned by any method
    /// here.
    /// </summary>
    public bool OverrideDefaultFMCFont()
    { return this.TMPFontOverride != null;  }

    public float GetFontSize() => this._fontSize;

    public string GetTitle()
    { return _Title; }

    /// <summary>
    /// Changes the shared asset instance, so every page holding this element sees the new title.
    /// </summary>
    public void SetTitle(string title)
    {
        this._Title = title;
    }
    public string GetEmptyString()
    { return emptyString; }

    public string GetColor()
    { return _Color; }

    public string GetSubColor()
    { return _subColor; }

    public string GetErrorColor()
    { return _errorColor; }

    public string GetDescription()
    { return _descriptionText; }
}
