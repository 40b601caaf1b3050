using AndroidX.Fragment.App;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// Distinct from the shared LineType, in which Network is 3 and Line is 1.
    /// </summary>
    public enum LineType
    {
        Network = 0, Line=1, 
        // The network section: its rows come from MetroStatus.NetworkLines.
        METRO = Network
    }
}
