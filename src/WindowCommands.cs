/*
 * Routed commands that each Torritix_Window binds in its constructor to close, minimize, or toggle
 * maximize itself.
 */
using System.Windows.Input;

namespace Torritix.Clarity.Controls
{
    public static class WindowCommands
    {
        /// <summary>
        /// The Close command.
        /// </summary>
        public static readonly RoutedCommand CloseCommand = new RoutedCommand();

        public static readonly RoutedCommand MinimizeCommand = new RoutedCommand();

        public static readonly RoutedCommand MaximizeCommand = new RoutedCommand();
    }
}
