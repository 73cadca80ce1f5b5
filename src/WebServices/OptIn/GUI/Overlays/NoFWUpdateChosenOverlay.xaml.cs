/*
 * Yes and No buttons of an overlay, passed through the ShellViewModel in its DataContext to the
 * current page's overlay handlers.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.WebServices.OptIn.GUI.ViewModels;

namespace IXVEVO.WebServices.OptIn.GUI.Overlays
{
    public partial class NoFWUpdateChosenOverlay : UserControl
    {
        public NoFWUpdateChosenOverlay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws InvalidCastException unless the DataContext is the ShellViewModel.
        /// </summary>
        private ShellViewModel Shell
        {
            get { return (ShellViewModel)DataContext; }
        }

        private void OnYesClick(object sender, RoutedEventArgs e)
        {
            Shell.YesOverlayAction();
        }

        private void OnNoClick(object sender, RoutedEventArgs e)
        {
            Shell.NoOverlayAction();
        }
    }
}
