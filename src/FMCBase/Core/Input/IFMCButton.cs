namespace FMC_New_Frontend.Core.CAD_Input_Management
{
    /// <summary>
    /// Marks the FMC's physical keys (LR keys and function keys).
    /// </summary>
    public interface IFMCButton
    {
    }
}
