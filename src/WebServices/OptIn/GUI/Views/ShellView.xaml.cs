/*
 * Window code-behind that passes title-bar, window and wizard-button events to the ShellViewModel
 * in its DataContext, and implements IAppSysWindow so the shell can minimize, move and close it.
 * Page-specific handlers reach their page through the sender's DataContext.
 */
using System.Windows;
using System.Windows.Input;
using IXVEVO.WebServices.OptIn.GUI.ViewModels;

namespace IXVEVO.WebServices.OptIn.GUI.Views
{
    /// <summary>
    /// The wizard's window: its title bar, the current page, the overlay above it and the buttons.
    /// </summary>
    public partial class ShellView : Window, IAppSysWindow
    {
        public ShellView()
        {
            // Merged before InitializeComponent so the XAML can resolve the shared resources while
            // it loads.
            Resources.MergedDictionaries.Add(SharedDictionaryManager.SharedDictionary);
            InitializeComponent();
        }

        private ShellViewModel Shell
        {
            // Program sets this to the shell before the window runs.
            get { return (ShellViewModel)DataContext; }
        }

        public void SetWindowState(WindowState windowState)
        {
            WindowState = windowState;
        }

        private static T PageOf<T>(object sender)
        {
            // Throws InvalidCastException if the sender's DataContext is not a T, for example a
            // Yes selection coming from another page.
            return (T)((FrameworkElement)sender).DataContext;
        }

        private void OnTitleBarMouseDown(object sender, MouseButtonEventArgs e)
        {
            Shell.DragMove();
        }

        private void OnMinimizeClick(object sender, RoutedEventArgs e)
        {
            Shell.Minimize();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Shell.CloseAction();
        }

        private void OnNextClick(object sender, RoutedEventArgs e)
        {
            Shell.NextAction();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Shell.CancelAction();
        }

        private void OnExitClick(object sender, RoutedEventArgs e)
        {
            Shell.ExitAction();
        }

        private void OnYesSelected(object sender, RoutedEventArgs e)
        {
            PageOf<FWUpdateConfirmViewModel>(sender).YesSelected();
        }

        private void OnNoSelected(object sender, RoutedEventArgs e)
        {
            PageOf<FWUpdateConfirmViewModel>(sender).NoSelected();
        }

        /// <summary>
        /// Runs each time the page's view loads, and Show makes a new page for each visit.
        /// </summary>
        private void OnServerDownloadLoaded(object sender, RoutedEventArgs e)
        {
            PageOf<ServerDownloadViewModel>(sender).UpdateProgress();
        }

        private void OnPrinterUpdateLoaded(object sender, RoutedEventArgs e)
        {
            PageOf<PrinterUpdateViewModel>(sender).UpdateProgress();
        }
    }
}
