using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// Manages individual screen UI elements in the FMC.
public class FMCScreenUIElement : MonoBehaviour
{
    /// <summary>
    /// Must be set per reader. The NULL default matches no page element.
    /// </summary>
    public FmclrButton.FmclrSide ButtonLRSide = FmclrButton.FmclrSide.NULL;
    /// <summary>
    /// Overwritten on every GetDataChannel call. It reflects the last lookup, not a fixed
    /// assignment.
    /// </summary>
    private FmclrButton.FmcFunc _channel = FmclrButton.FmcFunc.None;
    /// <summary>
    /// Awake replaces this with the TextMeshProUGUI on the same GameObject.
    /// </summary>
    [SerializeField] private TextMeshProUGUI FMCReaderText = null;

    /// <summary>
    /// Enables copying if the matching page element allows it and the loaded page is operable,
    /// or if no matching page element was found.
    /// </summary>
    public bool GetCopyEnabled()
    {
        // Gets the PageElement based off of THIS UI##'s data channel and MIGHT return null.
        FMCPageElement matchingPageElement = FMCPageElement.GetFMCPageElement(GetDataChannel());

        // A missing element logs an error but still allows copying.
        if(matchingPageElement != null)
        {
            // Enables copying if MATCHING PageElement says it can too,
            // AND if the loaded INPAGE is NOT OP.
            bool peFlag = matchingPageElement.GetEnableCopying();
            // Requires a loaded current page.
            bool opFlag = !FMCController.Instance.GetCurrentPage().INOP;
            return peFlag && opFlag;
        }
        else
        {
            // When no corresponding page element is found, assume it is not assigned, and enable copying.
            Debug.LogError("No element found for " + ButtonLRSide.ToString() + " in page " + FMCController.Instance.GetCurrentPage().GetPageTitle());
            return true;
        }
	}

    // <Accessors>

    /// <summary>
	/// Flight Management Data Channel associated with the UI.
	/// </summary>
	public FmclrButton.FmcFunc GetDataChannel()
    {
        // Forcibly update channel before returning. 
        _channel = FMCScreenRenderer.Instance.GetUIReaderDataChannel(ButtonLRSide);
        return _channel;
    }

    /// <summary>
    /// Gets the FMCLR scriptable object instance corresponding
    /// to the LR side belonging to this screen reader.
    /// </summary>
    public FmclrButton GetCorrespondingFMCLRButton()
    {
        _channel = FMCScreenRenderer.Instance.GetUIReaderDataChannel(ButtonLRSide);

        foreach (FmclrButton _button in FmclrButton.Instances)
        {
            if (_button.GetFmclrid() == ButtonLRSide)
            {
                return _button;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the corresponding Data Element using a given
    /// FMC UI Reader's channel selection.
    /// </summary>
    public FMCDataElement GetCorrespondingFMCSaveElement()
    {
        // Requires a selected database. The first element whose channel matches is returned, or
        // null if none does.
        FMCDataDB database = FMCDataRelay.instance.GetSelectedFMCDatabase();

        FmclrButton.FmcFunc channel = GetDataChannel();

        foreach (FMCDataElement ele in database.GetFMCDataElements())
        {
            if (ele._FMCDataChannel == channel) return ele;
        }

        return null;
    }

    /// <summary>
    /// Stored only; the colour is applied on the next SetReaderText.
    /// </summary>
    public void SetColorMain(string color_s)
    {
       mainColorString = color_s;
    }

    public string GetColorMain()
    {
        return mainColorString;
    }

    /// <summary>
    /// Keeps the current sub-text. An empty main text clears both texts, because SetReaderText
    /// treats "" as a full clear.
    /// </summary>
    public void SetMainText(string text)
    {
       SetReaderText(text, subText);
    }

    /// <summary>
    /// Gets the displayed text.
    /// </summary>
    public string GetReaderText()
    {
        return FMCReaderText.text;
    }

    public string GetMainText()
    {
        return mainText;
    }

    [SerializeField] private string mainText = "";
    [SerializeField] private string mainColorString = "white";
    /// <summary>
    /// The reader counts as locked exactly while an author is held here.
    /// </summary>
    protected IFmcReaderLockAuthor readerLockAuthor = null;

    /// <summary>
    /// Returns if the UI is locked or not.
    /// </summary>
    public bool ReaderLocked()
    {
        return readerLockAuthor != null;
    }

    public IFmcReaderLockAuthor GetReaderLockAuthor()
    {
        return readerLockAuthor;
    }

    public void LockReader(IFmcReaderLockAuthor author)
    {
        readerLockAuthor = author;
    }

    /// <summary>
    /// Returns true when already unlocked. Otherwise the author decides, and the lock is dropped
    /// only if it agrees.
    /// </summary>
    public bool TryUnlockReader()
    {
        if (readerLockAuthor == null)
        {
            return true;
        }

        bool result = readerLockAuthor.RequestUnlockReader(this);
        if (result) { readerLockAuthor = null; }
        return result;
    }

    /// <summary>
    /// Only the author that locked the reader can release it this way.
    /// </summary>
    public void UnlockAsAuthor(IFmcReaderLockAuthor user)
    {
        if (user == readerLockAuthor)
        {
            readerLockAuthor = null;
            Debug.Log("Unlocked reader by author request.");
        }
        else
        {
            Debug.Log("Denied Unlocking reader by author request - user is not author.");
        }
    }

    [SerializeField] private string subText = "";
    [SerializeField] private string subColorString = "yellow";

    /// <summary>
    /// Returns the sub-text last sent to the reader.
    /// </summary>
    public string GetSubText()
    {
        return subText;
    }

    public void SetReaderText(string m, string s = "")
    {
        // A locked reader drops the whole write, main and sub alike.
        if (ReaderLocked())
        {
            Debug.LogError($"Aborted writing to reader because it is locked by {readerLockAuthor}.");
            return;
        }

        // Clear both main text and sub-text.
        if (m == "")
        {
            mainText = "";
            subText = "";
            FMCReaderText.text = "";
        }
        else
        {
            // Set rich text.
            FMCReaderText.richText = true;

            // Set to: <Passed m(m) text> <Passed s(sub) text>
            mainText = m;
            subText = s;

            string mColored = "<color=" + mainColorString + ">" + mainText + "</color>";

            if (s != "") mColored += " ";

            string sColored = "<color=" + subColorString + ">" + subText + "</color>";

            // Example: main "ORIGIN" in white and sub "KJFK" in yellow renders
            // "<color=white>ORIGIN</color> \n <color=yellow>KJFK</color>".
            FMCReaderText.text = mColored + (s != "" ? "\n " + sColored : "");

            // Debugs
            name = mainText + " " + subText;
            Debug.Log("Wrote [" + subText + "] to reader [" + mainText + "] at [" + ButtonLRSide.ToString() + "].");
        }
    }

    public void SetReaderFontSize(float size)
    {
        FMCReaderText.fontSize = size;
    }

    public void SetReaderFont(TMP_FontAsset font)
    {
        FMCReaderText.font = font;
        Debug.Log("Applied font to FMC UI reader: " + font.name);
    }

    /// <summary>
    /// Sets the Reader's text to that of the 
    /// corresponding FMCPageElement (from the loaded FMCPage).
    /// </summary>
    public void SetReaderFromLoadedPage()
    {
        FMCPage loadedPage = FMCController.Instance.GetCurrentPage();
        FMCPageElement element = loadedPage.GetFMCPageElement(ButtonLRSide);
        if (element != null)
        {
            // With an element, the sub-text shows that element's empty string.
            SetReaderText(element.GetTitle(), element.GetEmptyString());
        }
        else
        {
            // Without a PageElement, empty/clear the reader.
            SetMainText(string.Empty);
            SetSubText(string.Empty);
        }
        Debug.Log("Configured an FMC UI reader from loaded FMC Page. -- Main/Sub texts: " + GetMainText() + "/" + GetSubText());
    }

    public void SetSubColorSub(string color_s)
    {
        subColorString = color_s;
    }

    public string GetColorSub()
    {
        return subColorString;
    }

    /// <summary>
    /// Sets the SubText to the contents of "text",
    /// saving the previous SubText to the history.
    /// </summary>
    /// <param name="text"></param>
    public void SetSubText(string text)
    {
        // The author is asked to unlock first. If it refuses, it is then asked whether this
        // particular sub-text write may pass.
        if (ReaderLocked()) TryUnlockReader();

        if (ReaderLocked())
        {
            if (!readerLockAuthor.RequestModifyReaderSubtext(this, text))
            {
                Debug.LogError($"Denied writing to reader's sub-text, reader is locked by author {readerLockAuthor}.");
                return;
            }
        }

        // Save change to the History.
        subInputHistory.Add(GetSubText());

        // First, set generic sub-text (a granted request writes past the lock).
        IFmcReaderLockAuthor author = readerLockAuthor;
        readerLockAuthor = null;
        SetReaderText(mainText, text);
        // The author is put back so the lock outlives the granted write.
        readerLockAuthor = author;
    }

    public void SetSubTextAndClearKeypad(string text)
    {
        SetSubText(text);
        FMCScreenRenderer.Instance.ClearKeypad();
    }

    /// <summary>
    /// Nested readers get an empty sub-text. Other readers get their save element's reset value, or
    /// the renderer's placeholder if no element exists.
    /// </summary>
    public void SetEmptySubText()
    {
        if(GetIsNested())
        {
            SetSubText("");
        }
        else
        {
            FMCDataElement saveElement = GetCorrespondingFMCSaveElement();
            if(saveElement != null)
            {
                SetSubText(saveElement.resetValue);
            }
            else
            {
                SetSubText(FMCScreenRenderer.Instance.GetFMCEmptyLRString());
            }
        }

        Debug.Log("Emptied FMC UI Reader (" + ButtonLRSide.ToString() + ").");
    }

    /// <summary>
    /// If an ownerPage corresponds and if page element
    /// corresp. data has been saved, it will set
    /// the reader sub-text to the saved value.
    /// </summary>
    public bool ApplySavedValue()
    {
        // True only when a save element exists and its data value is non-empty and differs from
        // the reset value. Example: reset "---" with data "" leaves the reader unchanged and
        // returns false.
        bool found = HasSaveElement();
        bool different = false;

        if (found)
        {
            FMCDataElement ele = GetCorrespondingFMCSaveElement();
            string resetVal = ele.resetValue;
            string dataVal = ele.dataValue;

            if (dataVal != resetVal && dataVal != "") different = true;

            if (different)
            {
                SetSubText(ele.dataValue);
            }
        }

        return found & different;
    }

    /// <summary>
    /// Whether or not the MainText is nested.
    /// </summary>
    public bool GetIsNested()
    {
        // True if the main text starts with '<' or ends with '>'. Example: "<INDEX" and "RTE>" are
        // nested, and "" is not. The length checks guard the empty case.
        bool l = GetMainText().Length > 0 && GetMainText()[0] == '<';
        bool r = GetMainText().Length > 0 && GetMainText()[GetMainText().Length - 1] == '>';
        return l | r;
    }

    /// <summary>
    /// Checks whether or not the MainText is bracketed
    /// given a set of opener and closer chars.
    /// </summary>
    /// <param name="bracketChars"></param>
    public bool GetIsBracketed(params char[] bracketChars)
    {
        // True if any given char appears anywhere in the main text; a matched pair is not
        // required. Example: "[A" counts as bracketed. No chars passed returns false.
        foreach (char brackType in bracketChars)
        {
            string mainT = GetMainText();
            foreach (char letter in mainT)
            {
                if (letter == brackType) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Generic overload of <see cref="GetIsBracketed(char[])"/>
    /// </summary>
    public bool GetIsBracketed()
    {
        return GetIsBracketed('[', ']');
    }

    /// <summary>
    /// Returns true if No Channel is assigned. See FmclrButton.
    /// </summary>
    public bool NoChannelAssigned()
    {
        return GetDataChannel() == FmclrButton.FmcFunc.None;
    }

    /// <summary>
    /// Uses the same channel match as GetCorrespondingFMCSaveElement, so that lookup is non-null
    /// exactly when this returns true for the same database.
    /// </summary>
    public bool HasSaveElement()
    {
        // Get all save elements in the current relay.
        FMCDataDB database = FMCDataRelay.instance.GetSelectedFMCDatabase();
        FMCDataElement[] saveElements = database.GetFMCDataElements();

        // Get the UI's channel.
        FmclrButton.FmcFunc data_channel = GetDataChannel();

        bool found = false;

        // Check if this UI has matching channels to FMCData
        foreach (FMCDataElement element in saveElements)
        {
            if (element._FMCDataChannel == data_channel)
            {
                found = true;

                // We found it.
                break;
            }
        }

        return found;
    }

    /// <summary>
    /// Starts with two empty entries. Each SetSubText that gets past the lock check appends the
    /// sub-text it replaces.
    /// </summary>
    public List<string> subInputHistory = new List<string> { "", "" };

    private void Awake()
    {
        // Get the TMP_Text from itself - the given prefab can contain the script intrinsically.
        FMCReaderText = gameObject.GetComponent<TextMeshProUGUI>();
    }
}
