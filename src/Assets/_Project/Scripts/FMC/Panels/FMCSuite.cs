using UnityEngine;

/// <summary>
/// Holds the start page of an FMC at the object level
/// </summary>
[CreateAssetMenu(fileName = "FMCSuite", menuName = "FMC/Suites/FMCSuite")]
public class FMCSuite : ScriptableObject
{
    [SerializeField]
    private FMCPage startPage;
    public FMCPage GetStartPage()
    {
        return startPage;
    }
}
