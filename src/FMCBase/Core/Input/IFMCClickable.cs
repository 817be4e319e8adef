/// <summary>
/// Implemented by anything that reacts to a click through PerformClick.
/// </summary>
public interface IFMCClickable
{
    void PerformClick();
}
