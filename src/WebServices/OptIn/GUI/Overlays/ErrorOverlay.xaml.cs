/*
 * Retry and Exit buttons of the error overlay, passed through the ShellViewModel on to the current
 * page, which handles them.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.WebServices.OptIn.GUI.ViewModels;

namespace IXVEVO.WebServices.OptIn.GUI.Overlays
{
    public partial class ErrorOverlay : UserControl
    {
        public ErrorOverlay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the DataContext, which throws InvalidCastException if it is not a ShellViewModel.
        /// </summary>
        private ShellViewModel Shell
        {
            get { return (ShellViewModel)DataContext; }
        }

        private void OnRetryClick(object sender, RoutedEventArgs e)
        {
            Shell.RetryOverlayAction();
        }

        private void OnExitClick(object sender, RoutedEventArgs e)
        {
            Shell.ExitOverlayAction();
        }
    }
}
