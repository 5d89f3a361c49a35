namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// The kind of a Torritix_ToolTip.
    /// </summary>
    public enum TorritixToolTipType
    {
        Standard
    }
}
