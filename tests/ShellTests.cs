/*
 * Runs the whole wizard, built by Program.CreateShell, against an in-memory HPDevice and checks
 * the order of the pages it shows. Start subscribes to the shell's PropertyChanged before
 * Initialize, so every CurrentPage change is queued in _shown. AssertShown and Take then remove
 * pages in that order, waiting up to ten seconds for each. Each test sets up the device or the
 * firmware image to steer one path, walks that path by calling the shell's and the pages' actions,
 * and ends by checking the device's state.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Caliburn.Core.Invocation;
using Com.HP.App.Device;
using Com.HP.App.Device.DeviceSettings;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;
using IXVEVO.WebServices.OptIn.App;
using IXVEVO.WebServices.OptIn.GUI;
using IXVEVO.WebServices.OptIn.GUI.ViewModels;
using Xunit;

namespace IXVEVO.WebServices.OptIn.Tests
{
    /// <summary>
    /// The wizard's paths, driven through the shell as its buttons would. One class, so that
    /// the tests that hand Execute a context do not run in parallel.
    /// </summary>
    public class ShellTests
    {
        /// <summary>
        /// xunit builds a new ShellTests for each test, so every test starts with its own printer
        /// at firmware "1.0" and an empty page queue.
        /// </summary>
        private readonly HPDevice _device = new HPDevice("printer.local");
        /// <summary>
        /// Filled from whichever thread raises PropertyChanged and emptied by Take, so pages come
        /// out in the order they were shown.
        /// </summary>
        private readonly BlockingCollection<PresentedViewModelBase> _shown = new BlockingCollection<PresentedViewModelBase>();
        private ShellViewModel _shell;

        /// <summary>
        /// Starts the wizard as Main does, with no context of xunit's: the app answers on its workers.
        /// </summary>
        private void Start(FirmwareImageInfo firmwareImage)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            _shell = Program.CreateShell(new StartupModel { FirmwareImage = firmwareImage }, _device);
            // Subscribed before Initialize, so the first page shown is caught as well.
            _shell.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != "CurrentPage")
                {
                    return;
                }

                // As the progress pages' views do when loaded.
                var download = _shell.CurrentPage as ServerDownloadViewModel;
                if (download != null)
                {
                    download.UpdateProgress();
                }

                var update = _shell.CurrentPage as PrinterUpdateViewModel;
                if (update != null)
                {
                    update.UpdateProgress();
                }

                // Queued after UpdateProgress has been called, so a test that takes a progress
                // page sees it already started.
                _shown.Add(_shell.CurrentPage);
            };
            _shell.Initialize();
        }

        /// <summary>
        /// Takes one page for each type in pagesBefore, then one more, requiring each to be exactly
        /// that type. For example,
        /// AssertShown&lt;FinishPageViewModel&gt;(typeof(RegisteringPrinterViewModel)) consumes two
        /// pages and returns the second, cast to FinishPageViewModel.
        /// </summary>
        private TPage AssertShown<TPage>(params Type[] pagesBefore)
        {
            foreach (var type in pagesBefore)
            {
                Assert.IsType(type, Take());
            }

            return Assert.IsType<TPage>(Take());
        }

        private PresentedViewModelBase Take()
        {
            PresentedViewModelBase page;
            // The timeout makes a path that stalls fail the test after ten seconds instead of
            // blocking it.
            Assert.True(_shown.TryTake(out page, 10000), "no page shown");
            return page;
        }

        /// <summary>
        /// Expects the registering page and then the finish page as the next two shown, and then
        /// checks that HPDevice marked itself registered.
        /// </summary>
        private void AssertRegistered()
        {
            AssertShown<FinishPageViewModel>(typeof(RegisteringPrinterViewModel));
            Assert.True(_device.IsRegistered);
        }

        [Fact]
        public void UpToDatePrinterIsRegisteredAndNextOnTheFinishPageShutsDown()
        {
            // The version equals the printer's starting firmware "1.0", so the test expects
            // registration right after the checking page, with no update pages.
            Start(new FirmwareImageInfo { Version = "1.0" });

            AssertShown<CheckingForUpdatesViewModel>();
            AssertRegistered();
            // On the finish page Next is enabled, and NextAction leaves the current page flagged
            // to shut the app down.
            Assert.True(_shell.IsNextEnabled);
            _shell.NextAction();
            Assert.True(_shell.CurrentPage.IsAppShutdown);
        }

        [Fact]
        public void FirmwareIsDownloadedAndInstalledBeforeRegistration()
        {
            // HPDevice.UpdateFirmware takes the trimmed text of the image file as the new version,
            // so the file holds "2.0" and the last assertion proves this file was installed.
            var image = Path.GetTempFileName();
            File.WriteAllText(image, "2.0");
            // Execute.OnUIThread throws while UIContext is null. A plain SynchronizationContext
            // posts to the thread pool, so posted work runs. UIContext is static and stays set for
            // the tests that run after this one.
            Execute.UIContext = new SynchronizationContext();
            // The file URI lets the download read the temporary file; its version "2.0" differs
            // from the printer's "1.0", so an update is offered.
            Start(new FirmwareImageInfo { Version = "2.0", Url = new Uri(image).AbsoluteUri });

            var confirm = AssertShown<FWUpdateConfirmViewModel>(typeof(CheckingForUpdatesViewModel));
            // Next stays disabled on the confirm page until YesSelected records a choice.
            Assert.False(_shell.IsNextEnabled);
            confirm.YesSelected();
            _shell.NextAction();

            // After confirming, the download page and the printer update page come before the two
            // registration pages.
            var update = AssertShown<PrinterUpdateViewModel>(typeof(ServerDownloadViewModel));
            AssertRegistered();
            Assert.True(update.IsUpdateSuccess);
            Assert.Equal("2.0", _device.FirmwareVersion);
        }

        [Fact]
        public void PasswordProtectedPrinterIsRegisteredWithItsPassword()
        {
            // With a password set, HPDevice.RegisterForWebServices throws unless it is given the
            // same one, so the first attempt fails and the password page follows the registering
            // page.
            _device.Password = "secret";
            Start(new FirmwareImageInfo { Version = "1.0" });

            var page = AssertShown<PasswordProtectedViewModel>(
                typeof(CheckingForUpdatesViewModel), typeof(RegisteringPrinterViewModel));
            // Next is enabled by a non-empty password and disabled by an empty one, checked each
            // time PreparedPassword is set.
            page.PreparedPassword = "";
            Assert.False(_shell.IsNextEnabled);
            page.PreparedPassword = "secret";
            Assert.True(_shell.IsNextEnabled);
            // Next retries registration with "secret", which now matches.
            _shell.NextAction();

            AssertRegistered();
        }

        [Fact]
        public void PrinterBehindAProxyIsRegisteredThroughTheProxyGiven()
        {
            // ProxyRequired makes registration throw WebException unless the printer's proxy is
            // enabled. The proxy starts disabled but with a server and port 80, so the page can be
            // checked for the printer's current values.
            _device.ProxyRequired = true;
            _device.ProxyConfiguration = new ProxyConfiguration
            {
                ProxyConfigEnabled = false, ProxyConfigResourceUris = new[] { "old.proxy" }, ProxyConfigPort = 80
            };
            Start(new FirmwareImageInfo { Version = "1.0" });

            var page = AssertShown<ProxySettingsViewModel>(
                typeof(CheckingForUpdatesViewModel), typeof(RegisteringPrinterViewModel));
            Assert.False(page.ProxyServerEnabled);
            Assert.Equal("old.proxy", page.ProxyServer);
            Assert.Equal(80, page.ProxyPort);
            // Enables the proxy with a new server, port 3128 and credentials before Next retries
            // registration.
            page.ProxyServerEnabled = true;
            page.ProxyServer = "proxy.local";
            page.ProxyPort = 3128;
            page.AuthenticationCheckBox = true;
            page.ProxyUserName = "user";
            page.PreparedPassword = "pass";
            _shell.NextAction();

            AssertRegistered();
            var proxy = _device.ProxyConfiguration;
            // The server is written back as a one-element array. HPDevice's setter would throw for
            // an enabled proxy without a server.
            Assert.Equal(new[] { "proxy.local" }, proxy.ProxyConfigResourceUris);
            Assert.Equal((ushort)3128, proxy.ProxyConfigPort);
            Assert.Equal("user", proxy.ProxyConfigUserName);
            Assert.Equal("pass", proxy.ProxyConfigPassword);
        }

        [Fact]
        public void ProxyPageOpensWhenThePrinterHasNoProxyServer()
        {
            _device.ProxyRequired = true;
            // ProxyConfigEnabled is left null, and HPDevice's setter checks only an enabled proxy,
            // so the empty server array is accepted.
            _device.ProxyConfiguration = new ProxyConfiguration { ProxyConfigResourceUris = new string[0] };
            Start(new FirmwareImageInfo { Version = "1.0" });

            var page = AssertShown<ProxySettingsViewModel>(
                typeof(CheckingForUpdatesViewModel), typeof(RegisteringPrinterViewModel));
            // An empty server array leaves the page's ProxyServer null.
            Assert.Null(page.ProxyServer);
        }
    }
}
