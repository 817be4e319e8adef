using UnityEngine;

[CreateAssetMenu(fileName = "FMCDataElement", menuName = "FMC/Saving/FMCDataElement")]
public class FMCDataElement : ScriptableObject
{
    public FmclrButton.FmcFunc _FMCDataChannel = FmclrButton.FmcFunc.None;
    public string dataValue = ""; //data string
    public string resetValue = ""; //data string when reset
    [TextArea(32, 32)]
    [SerializeField] string description = ""; //what this is used for
    public string GetFMCDataElementDescription() { return description; }
}
