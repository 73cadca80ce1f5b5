/*
 * Checks the command line, installs the WPF dispatcher context so the app's events return to the
 * UI thread, builds the startup data, shell and window, and runs the message loop. CreateShell
 * sets up a Unity container that maps each page's service interface to its class.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Core.Invocation;
using Caliburn.Core.Metadata;
using Com.HP.App.Device;
using IXVEVO.WebServices.Common.Logging;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;
using IXVEVO.WebServices.OptIn.App;
using IXVEVO.WebServices.OptIn.GUI.ViewModels;
using IXVEVO.WebServices.OptIn.GUI.Views;
using Unity;

namespace IXVEVO.WebServices.OptIn.GUI
{
    public static class Program
    {
        private const string Usage =
            "HP.WebServices.OptIn.GUI <printer address> <firmware version> <firmware url> [/showuionly]";

        private static readonly Type[] Pages =
        {
            typeof(CheckingForUpdatesViewModel), typeof(FWUpdateConfirmViewModel), typeof(ServerDownloadViewModel),
            typeof(PrinterUpdateViewModel), typeof(RegisteringPrinterViewModel), typeof(PasswordProtectedViewModel),
            typeof(ProxySettingsViewModel), typeof(FinishPageViewModel)
        };

        [STAThread]
        public static void Main(string[] args)
        {
            // Needs the address, version and URL, with /showuionly optional as a fourth argument;
            // with fewer than three arguments it shows the usage text and returns.
            if (args.Length < 3)
            {
                MessageBox.Show(Usage, "Web Services OptIn");
                return;
            }

            var application = new Application();
            // Set before any app call, because WSOptInApp captures SynchronizationContext.Current
            // to post its events; Caliburn's Execute gets the same context.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            Execute.UIContext = SynchronizationContext.Current;

            // OptInMethod keeps its default, Software. The flag counts only as the fourth
            // argument, in any letter case, such as /SHOWUIONLY.
            var startupModel = new StartupModel
            {
                DeviceAddress = args[0],
                FirmwareImage = new FirmwareImageInfo { Version = args[1], Url = args[2] },
                ShowUIOnly = args.Length > 3 && string.Equals(args[3], "/showuionly", StringComparison.OrdinalIgnoreCase)
            };
            var shell = CreateShell(startupModel, new HPDevice(startupModel.DeviceAddress));
            var view = new ShellView { DataContext = shell };
            // Window is set before Initialize, which shows the first page and may start the app.
            shell.Window = view;
            shell.Initialize();
            application.Run(view);
        }

        /// <summary>
        /// Builds the shell, its app and the container that makes its pages.
        /// </summary>
        public static ShellViewModel CreateShell(StartupModel startupModel, IHPDevice device)
        {
            var container = new UnityContainer();
            foreach (var page in Pages)
            {
                // Every type in Pages must carry PerRequestAttribute; otherwise the cast gives
                // null and the next line throws.
                var perRequest = (PerRequestAttribute)Attribute.GetCustomAttribute(page, typeof(PerRequestAttribute));
                container.RegisterType(perRequest.Service, page);
            }

            var logger = new TraceLogger();
            var app = new WSOptInApp(device, startupModel.FirmwareImage, logger);
            var shell = new ShellViewModel(container, app, logger, startupModel, device);
            // Later requests for ShellViewModel from the container return this instance.
            container.RegisterInstance(shell);
            return shell;
        }
    }
}
