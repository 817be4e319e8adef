/*
 * Stores, as an asset, a regular expression pattern together with the FMC channels it applies to
 * and the data types of its separators. A static array caches every such asset loaded from one
 * Resources folder.
 */
using UnityEngine;

/// <summary>
/// Used for specifying the channels allowed and the allowed expression for a `FMCInputPrcoessor.cs`, for any FMCPage
/// </summary>
[CreateAssetMenu(fileName = "FMC Regex", menuName = "FMC/Regex/FMC Regex")]
public class FMCRegularExpression : ScriptableObject
{
    public static FMCRegularExpression[] instances = new FMCRegularExpression[0];

    [SerializeField] private FmclrButton.FmcFunc[] _channels = new FmclrButton.FmcFunc[0];
    /// <summary>
    /// The default pattern matches two four-capital-letter groups joined by a slash, e.g.
    /// ABCD/EFGH.
    /// </summary>
    [SerializeField] private string _regularExpression = "[A-Z]{4}/[A-Z]{4}";
    [SerializeField] private FMCInputProcessor.FMCDataType[] SeparatorTypes = new FMCInputProcessor.FMCDataType[0];

    [TextArea (8,8)]
    [SerializeField] private string DevNotes = "Add dev notes here.";

    public static void CacheAllInstances()
    {
        instances = Resources.LoadAll<FMCRegularExpression>("Self Load/FMC Regular Expressions/Regular Expressions");
        Debug.Log($"Cached {instances.Length} FMC regular expression scriptables.");
    }

    /// <summary>
    /// Returns the serialized array itself, so changes made by a caller alter this asset.
    /// </summary>
    public FmclrButton.FmcFunc[] GetDataChannels()
    {
        return _channels;
    }

    public string GetRegularExpression()
    {
        return _regularExpression;
    }

    public FMCInputProcessor.FMCDataType[] GetSeparatorTypes()
    {
        return SeparatorTypes;
    }
}
