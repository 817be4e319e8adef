/*
 * Holds static string helpers for the flight computer. They clean and split entry text, parse
 * flight levels, times, runways and flap/trim entries, format fuel/time fields, and read JSON from
 * StreamingAssets. Classifying typed text into a data type is handed to FMCRegex.
 */
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class FMCStringUtility
{
  /// <summary>
  /// Null or empty input is returned as is. Otherwise the text is trimmed and every zero-width
  /// space (U+200B) is removed.
  /// </summary>
  public static string CleanString(string input)
  {
    if (string.IsNullOrEmpty(input))
      return input;

    return input.Trim().Replace("\u200B", "");
  }
  public static string RemoveRichText(string text)
  {
    // Only the two-character sequences backslash-n and backslash-t are matched, not real newline
    // or tab characters.
    if (text.Contains('\\'))
    {
      if (text.Contains("\\n")) { text = text.Replace("\\n", " "); }
      if (text.Contains("\\t")) { text = text.Replace("\\t", " "); }
    }
    if (text.Contains('<')) { text = text.Replace("<", " "); }
    if (text.Contains('>')) { text = text.Replace(">", " "); }

    // A single Replace pass turns each pair of spaces into one.
    if (text.Contains("  ")) { text = text.Replace("  ", " "); };

    return text;
  }
  /// <summary>
  /// Joins the items and puts the separator after each one, then drops the final separator. For
  /// example {"A","B"} with '/' gives "A/B/", which becomes "A/B". An empty array gives "".
  /// </summary>
  public static string SequenceStrings(string[] strings, char sequencer)
  {
    string Out = "";
    foreach (string item in strings)
    {
      Out += (item + sequencer);
    }

    if (Out.Length > 0 && Out[Out.Length - 1] == sequencer)
    {
      Out = Out.Remove(Out.Length - 1, 1);
    }
    return Out;
  }
  /// <summary>
  /// Reads StreamingAssets/rootFolderName/jsonFileName as text. It logs an error and returns null
  /// if the file is missing or cannot be read.
  /// </summary>
  public static string ReadFMCDataJson(string rootFolderName, string jsonFileName)
  {
    string filePath = Path.Combine(Application.streamingAssetsPath, rootFolderName + "/" + jsonFileName);

    if (!File.Exists(filePath))
    {
      Debug.LogError("JSON file not found in StreamingAssets: " + filePath);
      return null;
    }

    try
    {
      return File.ReadAllText(filePath);
    }
    catch (Exception e)
    {
      Debug.LogError("Error reading JSON file: " + e.Message);
      return null;
    }
  }
  /// <summary>
  /// Returns the flight level number itself, not feet: "FL350" gives 350 and true. Any other format
  /// gives 0 and false.
  /// </summary>
  public static bool GetCruiseAltitudeFromValidFlightLevelString(string _FL, out int FL_out)
  {
    string regexPattern = @"^FL[0-9]{3}$";
    bool isMatched = Regex.IsMatch(_FL, regexPattern);

    if (isMatched)
    {
      string nums = _FL.Substring(2, 3);
      int parsedCruiseAltitude = int.Parse(nums);
      FL_out = parsedCruiseAltitude;

      return true;
    }
    FL_out = 0;
    return false; //If format for flight_level is improper: Don't execute rest.
  }

  public static int ConvertToCruiseInt(string FL_STRING)
  {
    string regexPattern = @"^FL[0-9]{3}$";
    bool isMatched = Regex.IsMatch(FL_STRING, regexPattern);

    if (isMatched)
    {
      string nums = FL_STRING.Substring(2, 3); //"373"
      int parsedCruiseAltitude = int.Parse(nums); //373
      // Converts the flight level to feet: 373 * 100 = 37300.
      return parsedCruiseAltitude * 100;
    }
    else
      return 0; //Return nothing if matching FL-type regex pattern fails.
  }

  /// <summary>
  /// The THS part is whatever FMCRegex._THSRegex matches. The flap number is what remains after
  /// "/"+THS is removed, so int.Parse throws if anything else is left. The trim is read with the
  /// invariant culture, so '.' is the decimal point in every locale, and it is made negative when
  /// THS contains "DN".
  /// </summary>
  public static void ExtractFrom_FLAPS_THS(string input, out int Flap, out string THS, out float TRIM)
  {
    THS = Regex.Match(input, FMCRegex._THSRegex).Value;
    Flap = int.Parse(input.Replace("/" + THS, string.Empty));
    TRIM = float.Parse(Regex.Match(THS, FMCRegex._floatRegex).Value, System.Globalization.CultureInfo.InvariantCulture);
    int negFactor = (THS.Contains("DN") ? -1 : 1);
    TRIM *= negFactor;
    Debug.Log(string.Format("Extracted flaps:({0}) & THS: {1} & TRIM: {2} from parameter {3}.", Flap, THS, TRIM, input));
  }

  public static int MinutesToHoursMinutes(int mins, out int extraMins)
  {
    // Splits minutes into whole hours (the return value) and leftover minutes. For example 135
    // gives 2 hours with extraMins 15.
    extraMins = mins % 60;
    int wholeHrs = mins / 60;
    Debug.Log("Converted " + mins + " MINS to " + wholeHrs + " HRS " + extraMins + " MINS.");
    return wholeHrs;
  }

  public static int GetMinutesFromZuluFormat(string Zulu)
  {
    //Zulu: 2023Z ==> Returns 1223 if regex pattern is correct and time calculations are correct, else return 0;

    string zuluPattern = @"[0-9]{4}";
    bool isMatched = Regex.IsMatch(Zulu, zuluPattern);

    if (isMatched)
    {
      // Takes the first two characters as hours and the next two as minutes. For example "0945Z"
      // gives 9*60+45 = 585.
      string hour = string.Format("{0}{1}", Zulu[0], Zulu[1]);
      Debug.Log("Extracted " + hour + " hours from " + Zulu + ".");
      string mins = string.Format("{0}{1}", Zulu[2], Zulu[3]);
      Debug.Log("Extracted " + mins + " minutes from " + Zulu + ".");

      int hours = int.Parse(hour);
      int minutes = int.Parse(mins);
      minutes += (60 * hours);
      Debug.Log(string.Format("Extracted {0} minutes from {1}.", minutes, Zulu));
      return minutes;
    }
    else
    {
      Debug.Log("Failed to parse Zulu: " + Zulu);
      return 0;
    }
  }

  public static string RunwayToMagneticHeading(string rwy)
  {
    string rwyRegex = FMCRegex.GetRwyRegex();
    bool isMatched = Regex.IsMatch(rwy, rwyRegex);
    if (!isMatched)
    {
      Debug.LogError("Incorrectly formatted runway given. Aborting.");
      // Text that does not match the runway pattern is returned unchanged.
      return rwy;
    }

    if (rwy.Contains("L")) { rwy = rwy.Replace("L", ""); }
    if (rwy.Contains("R")) { rwy = rwy.Replace("R", ""); }
    if (rwy.Contains("C")) { rwy = rwy.Replace("C", ""); }

    // Once any L, R or C suffix is removed, a zero is added to turn the runway number into a
    // heading. For example "27L" becomes "27" and then "270".
    rwy += "0";
    return rwy;
  }

  public static string GET_FUEL_TIME_FORMAT(float FUEL, int HRS, int MIN)
  {
    string hour = HRS.ToString();
    string min = MIN.ToString();
    if (hour.Length < 2)
    {
      hour = "0" + hour;
    }
    if (min.Length < 2)
    {
      min = "0" + min;
    }
    // Pads hours and minutes to two digits and shows fuel with one decimal place. For example
    // (12.34, 1, 5) gives "12.3/0105".
    return FUEL.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + "/" + hour + min;
  }

  /// <summary>
  /// Splits on the separator. Two separators in a row give an empty entry, and a leading separator
  /// gives a leading empty entry. A trailing separator adds no empty entry: "A/" gives ["A"]. An
  /// empty string gives an empty array.
  /// </summary>
  public static string[] Separate(string wholeString, char separator)
  {
    Debug.Log(string.Format("About to separate string: {0} with separator: {1}", wholeString, separator));
    string tempStr = "";
    List<string> Out = new List<string>();
    int charsLength = (wholeString.Length - 1);

    for (int i = 0; i <= charsLength; i++)
    {
      //If the loop finds a separator, it will invariably add it;
      if (wholeString[i] == separator)
      {
        Out.Add(tempStr);
        Debug.Log("String Utility Separated: " + tempStr);
        //clear the tempstr for next loop
        tempStr = "";
      }
      else
      {
        tempStr += wholeString[i];
        if (i == charsLength)
        {
          Out.Add(tempStr);
          tempStr = "";
        }
      }
    }
    if (Out.Count > 0) Debug.Log("String Utility Separated: " + Out[Out.Count - 1]);
    return Out.ToArray();
  }

  public static string GetInitialsFromICAO(string icao)
  {
    string Out = "";
    // Strings shorter than two characters are returned whole. Longer ones give their first two
    // characters: "EGLL" gives "EG".
    if (icao.Length < 2) return icao;
    Out += icao[0];
    Out += icao[1];
    return Out;
  }

  public static StringFMCDataPair GetFmcDataPair(string input)
  {
    return FMCRegex.GetMatchingFMCDataTypeForString(input);
  }

  /// <summary>
  /// Gives one pair for each input, in the same order.
  /// </summary>
  public static StringFMCDataPair[] GetFMCDataPair(string[] inputs)
  {
    List<StringFMCDataPair> Out = new List<StringFMCDataPair>();
    foreach (string input in inputs)
    {
      Out.Add(FMCRegex.GetMatchingFMCDataTypeForString(input));
      Debug.Log(string.Format("Paired {0} as {1}", Out[Out.Count - 1].rawString, Out[Out.Count - 1].fmcData));
    }
    return Out.ToArray();
  }

  public static FMCInputProcessor.FMCDataType GetFMCDataForString(string input)
  {
    return FMCRegex.GetMatchingFMCDataTypeForString(input).fmcData;
  }
}
