namespace Torritix.Clarity.ViewModels
{
    /// <summary>
    /// The look of a Torritix_Window: each value picks one of the window styles.
    /// </summary>
    public enum TorritixWindowType
    {
        Standard,
        Blue
    }
}
