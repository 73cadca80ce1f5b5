/*
 * Exposes WPF window state changes, drag-moving and closing through an interface.
 */
using System.Windows;

namespace IXVEVO.WebServices.OptIn.GUI
{
    public interface IAppSysWindow
    {
        void SetWindowState(WindowState windowState);

        void DragMove();

        void Close();
    }
}
