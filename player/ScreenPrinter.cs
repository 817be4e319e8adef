using System.Text;

namespace SOLNETIA.Player
{
    /// <summary>Shows what the FMC screen shows, as a person would read it.</summary>
    public static class ScreenPrinter
    {
        public static string Print()
        {
            var sb = new StringBuilder();
            return sb.ToString();
        }
    }
}
