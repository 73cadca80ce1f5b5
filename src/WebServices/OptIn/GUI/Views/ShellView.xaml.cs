using System.Windows;

namespace IXVEVO.WebServices.OptIn.GUI.Views
{
    public partial class ShellView : Window, IAppSysWindow
    {
        public ShellView()
        {
            InitializeComponent();
        }

        public void SetWindowState(WindowState windowState)
        {
            WindowState = windowState;
        }
    }
}
