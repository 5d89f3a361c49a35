using System;
using System.Windows;
using System.Windows.Controls;
using Torritix.Clarity.Controls;
using Torritix.Clarity.ViewModels;

namespace Torritix.Clarity.Example
{
    /// <summary>
    /// Runs a Torritix_Window whose button has a Torritix_ToolTip and opens a blue dialog over it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application();

            // The window styles are found only in the application's resources.
            application.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Torritix.Clarity;component/Themes/Generic.xaml")
            });

            var button = new Button
            {
                Content = "Open a dialog",
                Margin = new Thickness(40),
                ToolTip = new Torritix_ToolTip { Title = "Dialog", Content = "Opens a blue dialog over this window." }
            };

            // ShowDialog() with no id puts the dialog on the main window's stack and shades it.
            button.Click += (sender, e) => new Torritix_Window
            {
                Title = "Dialog",
                WindowType = TorritixWindowType.Blue,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();

            application.Run(new Torritix_Window { Title = "Torritix.Clarity example", Width = 800, Height = 600, Content = button });
        }
    }
}
