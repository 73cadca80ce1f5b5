/*
 * Drives WSOptInApp directly against an in-memory HPDevice and a FirmwareImageInfo for version
 * "2.0", with no shell or pages. The constructor queues Pong's Value, or the name of each of three
 * other events, into one collection in the order they are raised. AssertRaised removes them in
 * that order, so each test states the exact sequence it expects. A test calls one or two app
 * methods, sometimes after Download has run a download, and then checks the queue and the device.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Com.HP.App.Device;
using Com.HP.App.Device.DeviceSettings;
using IXVEVO.WebServices.Common.Logging;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;
using IXVEVO.WebServices.OptIn.App;
using Xunit;

namespace IXVEVO.WebServices.OptIn.Tests
{
    public class WSOptInAppTests
    {
        private readonly HPDevice _device = new HPDevice("printer.local");
        private readonly FirmwareImageInfo _image = new FirmwareImageInfo { Version = "2.0" };
        /// <summary>
        /// A new app, device and image per test, since xunit builds the class anew for each one.
        /// </summary>
        private readonly WSOptInApp _app;
        private readonly BlockingCollection<string> _raised = new BlockingCollection<string>();

        // Each test clears xunit's context, which runs what is posted to it in no order, so that
        // the app raises its events in order on its worker.
        public WSOptInAppTests()
        {
            _app = new WSOptInApp(_device, _image, new TraceLogger());
            // Pong's Value carries names such as "ServerDownload", "PasswordProtected" or "Error",
            // which share the queue with the other events' names.
            _app.Pong += (sender, e) => _raised.Add(e.Value);
            _app.FileDownloadComplete += (sender, e) => _raised.Add("FileDownloadComplete");
            _app.DeviceUpdateCompleteExpected += (sender, e) => _raised.Add("DeviceUpdateCompleteExpected");
            _app.DeviceUpdateSuccess += (sender, e) => _raised.Add("DeviceUpdateSuccess");
        }

        /// <summary>
        /// Each expected name must be the next one raised within ten seconds. Names raised after
        /// the last expected one are not checked.
        /// </summary>
        private void AssertRaised(params string[] names)
        {
            foreach (var name in names)
            {
                string raised;
                Assert.True(_raised.TryTake(out raised, 10000), "nothing raised, expected " + name);
                Assert.Equal(name, raised);
            }
        }

        /// <summary>
        /// Writes imageText to a temporary file, points the image's Url at it as a file URI, and
        /// waits until the download has completed, whatever the text.
        /// </summary>
        private void Download(string imageText)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, imageText);
            _image.Url = new Uri(file).AbsoluteUri;
            _app.StartFirmwareDownload(_device, _image);
            AssertRaised("ServerDownload", "FileDownloadComplete");
        }

        [Fact]
        public void PrinterWithOtherFirmwareIsAskedToConfirmTheUpdate()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // The printer runs "1.0" and the image is "2.0", so the app asks to confirm an update
            // before registering. EnableWebServices stores "ControlPanel", the enum member's name,
            // on the device.
            _app.YesEnableWS(_device, OptInMethod.ControlPanel);

            AssertRaised("FWUpdateConfirm");
            Assert.Equal("ControlPanel", _device.OptInMethod);
            Assert.False(_device.IsRegistered);
        }

        [Fact]
        public void MissingFirmwareUrlEndsInError()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // A new GUID as the file name makes sure no such file exists, so the download fails
            // after it has started.
            _image.Url = new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".img")).AbsoluteUri;
            _app.StartFirmwareDownload(_device, _image);

            AssertRaised("ServerDownload", "Error");
        }

        [Fact]
        public void EmptyImageIsRefusedBeforeThePrinterUpdate()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // The empty file still downloads. UpdateDevice then raises Error with no PrinterUpdate
            // before it, and the printer keeps its starting "1.0".
            Download("");
            _app.UpdateDevice(_device, _image);

            AssertRaised("Error");
            Assert.Equal("1.0", _device.FirmwareVersion);
        }

        [Fact]
        public void ImageOfAnotherVersionIsNoSuccess()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // HPDevice installs the text "1.5" as its version, which differs from the image's
            // "2.0". The update itself still reports completion, and only
            // AssureDeviceUpdateSuccess then raises Error.
            Download("1.5");
            _app.UpdateDevice(_device, _image);
            AssertRaised("PrinterUpdate", "DeviceUpdateCompleteExpected");

            _app.AssureDeviceUpdateSuccess(_device, _image);

            AssertRaised("Error");
        }

        [Fact]
        public void WrongPasswordAsksForItAgainWithError()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // HPDevice rejects a password that differs from its own, so the app shows the password
            // page and raises Error without registering.
            _device.Password = "secret";
            _app.DevicePassword = "wrong";
            _app.RegisterForWebServices();

            AssertRaised("RegisteringPrinter", "PasswordProtected", "Error");
            Assert.False(_device.IsRegistered);
        }

        [Fact]
        public void PrinterBehindAProxyAsksForProxySettings()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // The printer's proxy is disabled by default, so registration throws WebException and
            // the app asks for proxy settings.
            _device.ProxyRequired = true;
            _app.RegisterForWebServices();

            AssertRaised("RegisteringPrinter", "ProxySettings");
        }

        [Fact]
        public void ProxyWithNoServerEndsInError()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // HPDevice's setter throws ArgumentException for an enabled proxy without a server,
            // which ends in Error with the printer unregistered.
            _app.ProxyConfigurationSettings(new ProxyConfiguration { ProxyConfigEnabled = true });

            AssertRaised("Error");
            Assert.False(_device.IsRegistered);
        }
    }
}
