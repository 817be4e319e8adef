using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// A page asset; every instance under the Resources path below is loaded by CacheInstances.
/// </summary>
[CreateAssetMenu(fileName = "FMCPage", menuName = "FMC/Pages/FMCPage")]
public class FMCPage : ScriptableObject
{
    /// <summary>
    /// Stays empty until CacheInstances runs, so GetFMCPageByCategory returns null before then.
    /// </summary>
    public static List<FMCPage> Instances = new List<FMCPage>();

    /// <summary>
    /// Loads all FMC pages from the resources folder and caches them.
    /// </summary>
    public static void CacheInstances()
	{
        // The path is relative to a Resources folder. The list is replaced rather than appended
        // to, so repeat calls do not duplicate pages.
        FMCPage[] all = Resources.LoadAll<FMCPage>("Self Load/FMC ScriptableObjects/FMC Suites/");
        Instances = all.ToList();

		foreach (FMCPage page in all)
		{
			Debug.Log("Cached page: " + page.GetPageTitle() + " CAT:" + page.GetFMCPageCategory().ToString());
		}

		Debug.Log(string.Format("Cached {0} FMC pages.", all.Length));
    }

	// AMF PAGE CATEGORIES:

	/// <summary>
	/// Defines the category to which an FMC Page belongs, 
	/// defines what kind of FMC Page it is.
	/// </summary>
	public enum FMCPageCategory {
        /// <summary>
        /// Plain sequential values written in binary. They are not bit flags: PERF (3) equals DIR |
        /// PROG.
        /// </summary>
        UNDEFINED = 0,

        // AMLFMC-Defined
        DIR = 0b0001,   // 1
        PROG = 0b0010,  // 2
        PERF = 0b0011,  // 3
        INIT = 0b0100,  // 4
        DATA = 0b0101,  // 5
        BLANK0 = 0b0110,  // 6

        // FSLabs FMCSuite-Defined
        F_PLN = 0b0111,     // 7
        RAD_NAV = 0b1000,   // 8
        FUEL_PRED = 0b1001, // 9
        SEC_F_PLN = 0b1010,  // 10
        ATC_COMM = 0b1011,  // 11
        MCDU_MENU = 0b1100, // 12
        BLANK1 = 0b1101,    // 13
        BLANK2 = 0b1110,    // 14
        BLANK3 = 0b1111,    // 15

        // SOLNETIA-Defined
        ROUTESEL = 0b10000, // 16
        WAYPOINTSEL = 0b10001, // 17
    }

    /// <summary>
    /// Gets a copy of the page category.
    /// </summary>
    public FMCPageCategory GetFMCPageCategory()
	{
		return pageCategory;
	}

	/// <summary>
	/// Finds a page by category
	/// </summary>
	/// <param name="cat"></param>
	public static FMCPage GetFMCPageByCategory(FMCPage.FMCPageCategory cat)
	{
		// Returns the first cached page with that category, in the order Resources.LoadAll gave
		// them.
		foreach (FMCPage page in Instances)
		{
			if (page.GetFMCPageCategory() == cat)
			{
				return page;
			}
		}

		return null;
	}

    // </AMF Page_Cats>

    [SerializeField] private FMCSuite suite;
    [SerializeField] private FMCPageCategory pageCategory;
    [SerializeField] private FMCPage subPage;
    [SerializeField] private FMCPage prevPage;
    [SerializeField] private TMP_FontAsset _titleFont;

    [Header("Auto-filled:")]
    [SerializeField] private FMCPageElement[] _pageElements_L;
    [SerializeField] private FMCPageElement[] _pageElements_R;

    /// <summary>
    /// Keeps values that assets saved under the field name "_deletionFlow".
    /// </summary>
    [FormerlySerializedAs("_deletionFlow")]
    [SerializeField] private FMCInputManager.InputFlow _inputFlow
        = FMCInputManager.InputFlow.NORMAL;

    [TextArea(32, 32)]
    [SerializeField] private string resourceLinks;

    public FMCInputManager.InputFlow GetInputFlow()
    {
        return _inputFlow;
    }

    // <Booleans>
    [Header("Booleans")]
    [SerializeField] private bool _INOP = false;
    // Invoke Not Operable determiner.
    public bool INOP
    {
        get { return _INOP;}
        set { _INOP = value; }
    }

    [SerializeField] private bool _ResetsPageCount = false;
    public bool ResetsPageCount() { return _ResetsPageCount; }

    [SerializeField] private bool bracketedTitle = false;
    [SerializeField] private bool feedTitle = false; // On whether or not the Title is to be feed with data coming from a channel.
    // </Booleans>

    // <Title Flow>
    [Header("Title Feeding")]
    [SerializeField] private FmclrButton.FmcFunc _titleFeedChannel = FmclrButton.FmcFunc.None;
    public bool FedByChannel()
    {
        return feedTitle;
    }
    // </Title Flow>

    [SerializeField] private TMP_FontAsset keypadFont = null;
    /// <summary>
    /// Whether or not this page requires the use of a
    /// specific keypad font.
    /// </summary>
    public bool KeypadFontOverride()
    {
        return keypadFont != null;
    }

	// <Title Autopopulation>
	[SerializeField] private string pageTitle = "Page ##";
    [SerializeField] private bool protectedTitle = true;
    [Header("Type opening & closing brackets.")]
    [SerializeField] private string bracketsForm = "[]";
    [Header("")]
    [SerializeField] private string titleSubtext = "";
    [SerializeField] private string _titleMainColor = "white";
    [SerializeField] private string _titleSubColor = "orange";
    public bool GetIsBracketed()
    {
        return bracketedTitle;
    }
    public FmclrButton.FmcFunc GetTitleFeederChannel()
    {
        return _titleFeedChannel;
    }

    private string titlePrefix = "";

    /// <summary>
    /// Adds one to the renderer's counter per linked sub page, stopping at null or when the chain
    /// returns to root. Root, then A, then B, then back to root adds 2. The counter is not reset
    /// here.
    /// </summary>
    public void PopulateNumberOfAvailablePages(FMCPage root)
    {
        if (subPage != null && subPage != root)
        {
            FMCScreenRenderer.Instance.maxNumberOfPagesInPage++;
            subPage.PopulateNumberOfAvailablePages(root);
            Debug.Log("Page number ++");
        }
        else
        {
            Debug.Log("Total available pages: " + string.Format("{0}",FMCScreenRenderer.Instance.maxNumberOfPagesInPage));
            return;
        }
    }
	
	public FMCPage GetSubPage()
	{
		return subPage;
	}
	
	public FMCPage GetPrevPage()
    {
        return prevPage;
    }
	
	public TMP_FontAsset GetKeypadFont()
    {
        return keypadFont;
    }

    public string GetPageTitle()
    {
        // Prefix, title and subtext are joined with spaces, so an empty prefix leaves a leading
        // space.
        return titlePrefix + " " + pageTitle + " " + GetSubText();
    }

    public bool GetTitleIsProtected()
    {
        return protectedTitle;
    }

    public void SetPageTitle(string title)
    {
        // Protected titles reject every change and keep the asset's value.
        if (protectedTitle)
        {
            Debug.LogError("Unable to change [" + GetPageTitle() + "]'s title due to protection.");
            return;
        }

        pageTitle = title;
    }

    public TMP_FontAsset GetTitleFont()
    {
        // Pages without their own title font use the page manager's default.
        if (_titleFont == null)
        {
            return FMCPageManager.instance.GetDefaultFont();
        }
        return _titleFont;
    }

    public string GetBracketsForm() { return bracketsForm; }

    public void SetTitleSubtext(string subtext)
    {
        titleSubtext = subtext;
    }

    public string GetSubText()
    {
        // With brackets on, the coloured subtext goes at index 1 of bracketsForm. "[]", "ABC" and
        // "orange" give "[<color=\"orange\">ABC</color>]". An empty subtext gives "" even when
        // bracketed.
        bool hasSubtext = titleSubtext != string.Empty;
        string openerAndCloser = bracketsForm;
        if (bracketedTitle && hasSubtext)
        {
            openerAndCloser = openerAndCloser.Insert(1, "<color=\"" + GetTitleSubColor().ToLower() + "\">" + titleSubtext + "</color>");
            return openerAndCloser;
        }
        else
        {
            if (hasSubtext)
            {
                return titleSubtext;
            }
            else
            {
                return "";
            }
        }
    }

	[SerializeField] private float fontSize = 24;
    public string GetTitleMainColor() { return _titleMainColor; }
    public string GetTitleSubColor() { return _titleSubColor; }
   

    public float GetFontSize()
    {
        return fontSize;
    }

	// <Title Autopopulation/>

	// <Colors>
	[SerializeField] private Color BGColor = Color.black;
    public Color GetFMCPageColor()
    {
        return BGColor;
    }
    [SerializeField] private Sprite FMCPageSprite = null;
    public Sprite GetFMCPageSprite()
    {
        return FMCPageSprite;
    }
    [SerializeField] private Color BGSpriteColor = Color.grey;
    public Color GetFMCPageSpriteColor()
    {
        return BGSpriteColor;
    }
    
    /// <summary>
    /// Keeps only elements owned by this page and sorts them by the first letter of their side.
    /// Both arrays are replaced, so elements assigned earlier are dropped.
    /// </summary>
    public void SetPageElements(FMCPageElement[] elements)
    {
        List<FMCPageElement> l = new List<FMCPageElement>();
        List<FMCPageElement> r = new List<FMCPageElement>();

        foreach (var pe in elements)
        {
            if(pe.GetOwnerPage() != this)
            {
                continue;
            }
            if (GetLRSideLetter(pe.GetLRID()) == 'L')
            {
                l.Add(pe);
                Debug.Log("Assigned " + pe.GetTitle() + " (L) to " + GetPageTitle()+ ".");
            }
            else if (GetLRSideLetter(pe.GetLRID()) == 'R')
            {
                r.Add(pe);
                Debug.Log("Assigned " + pe.GetTitle() + " (R) to " + GetPageTitle() + ".");
            }
        }

        _pageElements_L = l.ToArray();
        _pageElements_R = r.ToArray();

        Debug.Log(string.Format("Page {0} has been assigned {1} elements.", GetPageTitle(), _pageElements_L.Length + _pageElements_R.Length));
    }

    /// <summary>
    /// Returns the Array of FMC Page Elements either on the left or right side
    /// of the screen based on the given LRSide.
    /// </summary>
    /// <param name="LRID"></param>
    public FMCPageElement[] GetElementsOnLRSide(FmclrButton.FmclrSide LRID)
    {
        // Any side whose name does not start with L or R gives null.
        switch (GetLRSideLetter(LRID))
        {
            case 'L':
                return _pageElements_L;

            case 'R':
                return _pageElements_R;
        }
        return null;
    }

    /// <summary>
    /// Return the very first element found matching 
    /// a given LRSide.
    /// </summary>
    /// <param name="LRID"></param>
    public FMCPageElement GetFMCPageElement(FmclrButton.FmclrSide LRID)
    {
        FMCPageElement[] elements = GetElementsOnLRSide(LRID);
        // The side array holds every element on that side, so the exact LRID is matched here.
        foreach (FMCPageElement e in elements)
        {
            if (e.GetLRID() == LRID) return e;
        }
        return null;
    }

    /// <summary>
    /// Returns the Array of colors for the FMCPageElement
    /// that fall on the desired LR side.
    /// </summary>
    /// <param name="LRID"></param>
    public string[] GetColors(FmclrButton.FmclrSide LRID)
    {
        FMCPageElement[] elements = GetElementsOnLRSide(LRID);
        List<string> colors = new List<string>();
        foreach (FMCPageElement element in elements)
        {
            colors.Add(element.GetColor());
        }
        return colors.ToArray();
    }

    public string GetMainColorOfLR(FmclrButton.FmclrSide LRID)
    {
        FMCPageElement[] elements = GetElementsOnLRSide(LRID);
        foreach (FMCPageElement e in elements)
        {
            if (e.GetLRID() == LRID)
            {
                return e.GetColor();
            }
        }
        return null;
    }

    public string GetSubColorOfLR(FmclrButton.FmclrSide LRID)
    {
        FMCPageElement[] elements = GetElementsOnLRSide(LRID);
        foreach (FMCPageElement e in elements)
        {
            if (e.GetLRID() == LRID)
            {
                return e.GetSubColor();
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the data channels of the elements found on that side of the screen.
    /// </summary>
    /// <param name="LRID"></param>
    public FmclrButton.FmcFunc[] GetFMCDataChannels(FmclrButton.FmclrSide LRID)
    {
        FMCPageElement[] elements = GetElementsOnLRSide(LRID);
        List<FmclrButton.FmcFunc> channels = new List<FmclrButton.FmcFunc>();
        foreach (FMCPageElement element in elements)
        {
            channels.Add(element.GetChannel());
        }
        return channels.ToArray();
    }

    public FmclrButton.FmcFunc GetFMCDataChannel(FmclrButton.FmclrSide LRID)
    {
        FMCPageElement[] elements = GetElementsOnLRSide(LRID);
        foreach (FMCPageElement e in elements)
        {
            if (e.GetLRID() == LRID)
            {
                return e.GetChannel();
            }
        }
        return FmclrButton.FmcFunc.None;
    }

    /// <summary>
    /// Gets the subpages of the elements found on that side of the screen.
    /// </summary>
    /// <param name="LRID"></param>
    public FMCPage[] GetPages(FmclrButton.FmclrSide LRID)
    {
        FMCPageElement[] elements = GetElementsOnLRSide(LRID);
        List<FMCPage> pages = new List<FMCPage>();
        foreach (FMCPageElement element in elements)
        {
            pages.Add(element.GetSubpage());
        }
        return pages.ToArray();
    }

    /// <summary>
    /// Whether it be L or R SingleEntry,
    /// the first char determines the
    /// operation needed.
    /// </summary>
    /// <param name="LRID"></param>
    private char GetLRSideLetter(FmclrButton.FmclrSide LRID)
    {
        // L or R?
        string s = LRID.ToString();
        // The side is read from the first letter of the enum name, upper-cased, so names starting
        // with "l" or "L" both map to 'L'.
        s = s.ToUpper();

        return s[0];
    }
}
