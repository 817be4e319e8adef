/*
 * Maps FMC scratchpad text to data types and validation patterns. Per-channel patterns and
 * separator type lists come from FMCRegularExpression assets, loaded from Resources on Awake and
 * again on F12. They are held in one static array shared by the static and instance lookups, so
 * lookups made before Awake find nothing and return null. A separate fixed, ordered table pairs
 * built-in patterns with FMCDataType values. Classifying a string tests each table entry against
 * the whole string, so when several patterns fit, table order decides the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Stores static regularExpression strings for FMCInputProcessor inputValidation
/// </summary>
public class FMCRegex : MonoBehaviour
{
    [SerializeField]
    private static FMCRegularExpression[] DataChannelRegex = new FMCRegularExpression[] { };


    /// <summary>
    /// Returns the pattern of the first asset whose channel list contains the channel, or null when
    /// no asset lists it.
    /// </summary>
    public string GetChannelRegex(FmclrButton.FmcFunc _ch)
    {
        foreach (FMCRegularExpression regex in DataChannelRegex)
        {
            FmclrButton.FmcFunc[] channels = regex.GetDataChannels();
            foreach (FmclrButton.FmcFunc ch in channels)
            {
                if (_ch == ch)
                {
                    Debug.Log($"{DateTime.Now} Found regex for channel {ch}: \n{regex.GetRegularExpression()}");
                    return regex.GetRegularExpression();
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Uses the same first-match scan, but returns the asset's separator types instead of its
    /// pattern.
    /// </summary>
    public static FMCInputProcessor.FMCDataType[] GetChannelSeparators(FmclrButton.FmcFunc _ch)
    {
        foreach (FMCRegularExpression regex in DataChannelRegex)
        {
            FmclrButton.FmcFunc[] channels = regex.GetDataChannels();
            foreach (FmclrButton.FmcFunc ch in channels)
            {
                if (_ch == ch)
                {
                    return regex.GetSeparatorTypes();
                }
            }
        }
        return null;
    }

    /// <summary>
    /// most FMCs do not accept double-spaced inputs (ie "SET-RUNWAY 36   C" where space1 = one space, space 2 = two spaces).
    /// CheckValidRead runs CleanString on the test string before matching it against the channel's regex
    /// </summary>
    public bool CheckValidRead(string test, FmclrButton.FmcFunc _channel)
    {
        // A channel with no pattern makes the read invalid. Regex.Match succeeds on a match
        // anywhere in the cleaned text, so the whole input is only checked if the asset's pattern
        // has its own anchors.
        string regexString = GetChannelRegex(_channel);
        return regexString != null && Regex.Match(FMCStringUtility.CleanString(test), regexString).Success;
    }

    private void Awake()
    {
        FMCRegularExpression.CacheAllInstances();
        // Replaces the whole static array with every asset under this Resources folder. The F12
        // handler repeats this load so assets edited at runtime take effect.
        DataChannelRegex = Resources.LoadAll<FMCRegularExpression>("Self Load/FMC Regular Expressions/Regular Expressions/");
        instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F12)) {
            DataChannelRegex = Resources.LoadAll<FMCRegularExpression>("Self Load/FMC Regular Expressions/Regular Expressions/");
        }
    }

    public static FMCRegex instance;


    ///////////////////////////////////////////////////////////////////////////
    /// ↓ HARDCODED STATIC FMC REGEX-STRING AND STRING-TO-DATA METHODS BELOW ↓
    ///////////////////////////////////////////////////////////////////////////

    #region HardcodedStaticRegexStrings

    public static string _airportRegex = "[A-Z]{4}";
    public static string GetAirportRegex()
    {
        return _airportRegex;
    }

    public static string _IntRegex = "-?[0-9]{1,5}";
    public static string GetIntRegex()
    {
        return _IntRegex;
    }

    public static string _freqRegex = "[0-9]{3}\\.[0-9]{2,3}";
    public static string GetFreqRegex()
    {
        return _freqRegex;
    }
    public static string _floatRegex = "-?[0-9]{1,3}\\.[0-9]{1,2}";
    public static string GetFloatRegex()
    {
        return _floatRegex;
    }

    public static string _rwyRegex = @"(RWY)?[0-9]{2}[LRC]?";
    public static string GetRwyRegex()
    {
        return _rwyRegex;
    }

    public static string _VORRegex = @"[A-Za-z]{3}";
    public static string GetVORRegex()
    {
        return _VORRegex;
    }

    private static string _waypointRegex = @"[A-Z0-9]{2,9}";
    public static string GetWaypointRegex()
    {
        return _waypointRegex;
    }

    private static string _zuluTimeRegex = @"[0-9]{4}(z)?";    
    public static string GetZuluTimeRegex()
    {
        return _zuluTimeRegex;
    }

    public static string _airlineIDRegex = @"[A-Z]{2}";
    public static string GetAirlineIDRegex()
    {
        return _airlineIDRegex;
    }

    public static string _THSRegex = @"(UP|DN)[0-9]\.[0-9]";
    public static string GetTHSRegex()
    {
        return _THSRegex;
    }

    public static string _FlightLevelRegex = @"FL[0-9]{3}";
    public static string GetFlightLevelRegex()
    {
        return _FlightLevelRegex;
    }

    public static string _SIDSTARRegex = @"[A-Za-z][A-Za-z0-9-]{1,9}[A-Za-z0-9]";
    public static string GetSIDSTARRegex()
    {
        return _SIDSTARRegex;
    }

    public static string coRteIdRegex = @"[A-Z]{8}";
    public static string GetCoRteIdRegex()
    {
        return coRteIdRegex;
    }

    /// <summary>
    /// Static fields initialize in text order, so every pattern above is set before this array is
    /// built. The lookups below take the first entry that fits. "36" fits Int and Runway and
    /// resolves to Int. "123.45" fits Frequency and Float and resolves to Frequency. "KJFK" fits
    /// Airport and SIDSTAR and resolves to Airport. The waypoint, zulu-time and company-route
    /// patterns have getters but no entry here, so strings are never classified as those types.
    /// </summary>
    public static FMCRegexToFMCTypeTable[] GetRegexSeparationTable = new FMCRegexToFMCTypeTable[]
    {
        new FMCRegexToFMCTypeTable(_airportRegex, FMCInputProcessor.FMCDataType.Airport),
        new FMCRegexToFMCTypeTable(_IntRegex, FMCInputProcessor.FMCDataType.Int),
        new FMCRegexToFMCTypeTable(_freqRegex, FMCInputProcessor.FMCDataType.Frequency),
        new FMCRegexToFMCTypeTable(_floatRegex, FMCInputProcessor.FMCDataType.Float),
        new FMCRegexToFMCTypeTable(_rwyRegex, FMCInputProcessor.FMCDataType.Runway),
        new FMCRegexToFMCTypeTable(_VORRegex, FMCInputProcessor.FMCDataType.NavAid),
        new FMCRegexToFMCTypeTable(_airlineIDRegex, FMCInputProcessor.FMCDataType.AirlineID),
        new FMCRegexToFMCTypeTable(_THSRegex, FMCInputProcessor.FMCDataType.THS),
        new FMCRegexToFMCTypeTable(_FlightLevelRegex, FMCInputProcessor.FMCDataType.Flightlevel),
        new FMCRegexToFMCTypeTable(_SIDSTARRegex, FMCInputProcessor.FMCDataType.SIDSTAR),
    };
    

    /// <summary>
    /// Method looks up the separator FMCInputProcessor.FMCDataTypes configured for a data channel
    /// </summary>
    public static FMCInputProcessor.FMCDataType[] GetSeparationDataTypesForChannel(FmclrButton.FmcFunc channel)
    {
        foreach (FMCRegularExpression rte in DataChannelRegex)
        {
            // Returns the separators of the first asset listing the channel, or null when none
            // does.
            if(rte.GetDataChannels().Contains(channel)) return rte.GetSeparatorTypes();
        }
        return null;
    }

    public static FMCRegexToFMCTypeTable[] GetScopedRegexSeparationTable(FmclrButton.FmcFunc channel)
    {
        Debug.Log($"Preparing scoped regex/separator table for {channel.ToString()}...");

        // A channel with no asset falls back to an empty list, so the result is an empty array,
        // never null.
        FMCInputProcessor.FMCDataType[] scopedDataTypes = GetSeparationDataTypesForChannel(channel) ?? new FMCInputProcessor.FMCDataType[0];
        Debug.Log($"found {scopedDataTypes.Length} separator data types for {channel.ToString()}...");

        List<FMCRegexToFMCTypeTable> filterList = new List<FMCRegexToFMCTypeTable>();
        FMCRegexToFMCTypeTable[] originalRegexMap = GetRegexSeparationTable;
        Debug.Log($"found {originalRegexMap.Length} original regex/data-type elements to filter from...");

        // The filter walks the master table, not the channel's list. The result therefore keeps
        // master-table order, and each type appears once even if the asset lists it twice.
        foreach(var reg in originalRegexMap)
        {
            if (scopedDataTypes.Contains(reg.dataType))
            {
                Debug.Log(reg.dataType.ToString() + " data type is included in the " + channel.ToString() + " channel. adding to scoped list.");
                filterList.Add(reg);
            }
            else
            {
                Debug.LogWarning(reg.dataType.ToString() + " data type *NOT* included in the " + channel.ToString() + " channel. skipping.");
            }
            
        }

        Debug.Log($"Retrieved {filterList.Count} scoped regex separators for {channel} channel.");
        return filterList.ToArray();
    }

    /// <summary>
    /// returns the first string/data-type pair matching an incoming FMC-entry string, or null if none matches
    /// </summary>
    public static StringFMCDataPair GetMatchingFMCDataTypeForString(string st)
    {
        // FirstOrDefault on the ordered matches gives the earliest table entry, or null when no
        // pattern fits.
        StringFMCDataPair result = GetMatchingFMCDataTypesForString(st).FirstOrDefault();
        if (result != null)
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Method looks up the FMCInputProcessor.FMCDataTypes associated with an incoming FMC-entry string
    /// </summary>
    public static StringFMCDataPair[] GetMatchingFMCDataTypesForString(string st)
    {
        List<StringFMCDataPair> results = new List<StringFMCDataPair>();
        foreach (FMCRegexToFMCTypeTable typeTab in GetRegexSeparationTable)
        {
            
            // Wrapping the pattern in ^ and $ makes it cover the whole string, so "KJFK1" is not
            // an airport. Every fitting entry is collected in table order, each with the raw text
            // and its pattern.
            if (Regex.Match(st, "^" + typeTab.regex + "$").Success)
            {
                StringFMCDataPair res = new StringFMCDataPair();
                res.rawString = st;
                res.fmcData = typeTab.dataType;
                res.regex = typeTab.regex;
                results.Add(res);
            }
        }

        return results.ToArray();
    }


    /// <summary>
    /// Method looks up an FMCInputProcessor.FMCDataType associated with an incoming FMC-entry string
    /// </summary>
    public static FMCInputProcessor.FMCDataType GetFmcDataTypeForString(string st)
    {
        // A null match becomes FMCDataType.None, so every string yields a value.
        StringFMCDataPair result = GetMatchingFMCDataTypeForString(st);
        if (result != null)
        {
            return result.fmcData;
        }
        else
        {
            return FMCInputProcessor.FMCDataType.None;
        }
    }

    /// <summary>
    /// method which looks up the raw regular-expression associated with a given string
    /// </summary>
    public static string GetRegularExpressionForString(string _string)
    {
        foreach (FMCRegexToFMCTypeTable typeTab in GetRegexSeparationTable)
        {
            // Uses the same anchored, first-wins test as the type lookup, but returns an empty
            // string instead of null when nothing fits.
            if (Regex.Match(_string, "^" + typeTab.regex + "$").Success)
            {
                return typeTab.regex;
            }
        }
        return "";
    }
    
    /// <summary>
    /// looks up the regex string associated with a given FMCDataType
    /// </summary>
    public static string GetRegularExpressionForFMCData(FMCInputProcessor.FMCDataType data)
    {
        foreach(FMCRegexToFMCTypeTable regex in GetRegexSeparationTable)
        {
            // Looks up by type, not by text. A type with no table entry, such as None, yields an
            // empty string.
            if(regex.dataType == data)
            {
                return regex.regex;
            }
        }

        return string.Empty;
    }
    #endregion
}

/// <summary>
/// Pairs one pattern with the data type it identifies. Both fields are readonly and set only by the
/// constructor.
/// </summary>
public sealed class FMCRegexToFMCTypeTable
{
    public readonly string regex;
    public readonly FMCInputProcessor.FMCDataType dataType;
    public FMCRegexToFMCTypeTable(string reg, FMCInputProcessor.FMCDataType _type)
    {
        regex = reg;
        dataType = _type;
    }

}

// stores raw string (ex: "KJFK") and its associated data type (ex: Airport), used to
// resolve FMCDataType(s) of incoming FMC inputs
public sealed class StringFMCDataPair
{
    /// <summary>
    /// These defaults keep each string non-null and the type at None until a match fills them in.
    /// </summary>
    public string rawString = "";
    public string regex = "";
    public FMCInputProcessor.FMCDataType fmcData = FMCInputProcessor.FMCDataType.None;
}
