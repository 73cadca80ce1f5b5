/*
 * Drives the opt-in steps against the printer and reports each result by name, as a Pong naming
 * the next view element or as a progress or completion event. Work captures the caller's
 * SynchronizationContext and runs the body on the thread pool, and Ping and Raise post each event
 * back to that context, or call the handlers directly when there is none. StartFirmwareDownload
 * stores the temp file that UpdateDevice later sends to the printer, so the download must finish
 * before the update starts. Register is the shared last step of enabling, proxy changes and
 * registration retries.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Com.HP.App.Device;
using Com.HP.App.Device.DeviceSettings;
using IXVEVO.WebServices.Common.Logging;
using IXVEVO.WebServices.Common.Tools;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;

namespace IXVEVO.WebServices.OptIn.App
{
    /// <summary>
    /// Opts the printer in to Web Services. Each operation works off the calling thread and
    /// raises its events, in order, on the caller's SynchronizationContext.
    /// </summary>
    public class WSOptInApp : IWSOptInApp
    {
        private readonly IHPDevice _device;
        private readonly FirmwareImageInfo _firmwareImage;
        private readonly ILogger _logger;
        /// <summary>
        /// StartFirmwareDownload sets both fields and replaces them on each call, so
        /// CancelFileDownload reaches only the latest download.
        /// </summary>
        private WebClient _webClient;
        private string _imageFile;

        public WSOptInApp(IHPDevice device, FirmwareImageInfo firmwareImage, ILogger logger)
        {
            _device = device;
            _firmwareImage = firmwareImage;
            _logger = logger;
        }

        public event EventHandler<EventArgs<string>> Pong;
        public event EventHandler<EventArgs<int, int>> FileDownloadProgressChange;
        public event EventHandler<EventArgs> FileDownloadComplete;
        public event EventHandler<EventArgs<int>> DeviceUpdateProgressChange;
        public event EventHandler<EventArgs> DeviceUpdateCompleteExpected;
        public event EventHandler<EventArgs> DeviceUpdateSuccess;

        public string DevicePassword { get; set; }

        public void YesEnableWS(IHPDevice device, OptInMethod optInMethod)
        {
            Work(context =>
            {
                device.EnableWebServices(optInMethod.ToString());
                // Compares with the image given to the constructor, not a parameter; any string
                // difference, even to an older image, asks the user to confirm an update.
                if (device.FirmwareVersion != _firmwareImage.Version)
                {
                    Ping(context, "FWUpdateConfirm");
                }
                else
                {
                    Register(context);
                }
            });
        }

        public void StartFirmwareDownload(IHPDevice device, FirmwareImageInfo firmwareImage)
        {
            // Runs on the caller's thread rather than through Work, so the ServerDownload pong is
            // posted before the download starts, and an exception from new Uri goes to the caller
            // instead of answering Error.
            var context = SynchronizationContext.Current;
            Ping(context, "ServerDownload");

            // GetTempFileName creates an empty file under a unique name, and the download
            // overwrites it.
            _imageFile = Path.GetTempFileName();
            _webClient = new WebClient();
            _webClient.DownloadProgressChanged += (sender, e) =>
                Raise(context, () => FileDownloadProgressChange, new EventArgs<int, int>((int)e.BytesReceived, e.ProgressPercentage));
            _webClient.DownloadFileCompleted += (sender, e) =>
            {
                // A cancel from CancelFileDownload also ends up here and answers Error.
                if (e.Error != null || e.Cancelled)
                {
                    _logger.Log("[App] Firmware download failed: " + (e.Error != null ? e.Error.Message : "cancelled"));
                    Ping(context, "Error");
                }
                else
                {
                    Raise(context, () => FileDownloadComplete, EventArgs.Empty);
                }
            };
            _webClient.DownloadFileAsync(new Uri(firmwareImage.Url), _imageFile);
        }

        public void CancelFileDownload()
        {
            if (_webClient != null)
            {
                _webClient.CancelAsync();
            }
        }

        public void UpdateDevice(IHPDevice device, FirmwareImageInfo firmwareImage)
        {
            Work(context =>
            {
                // Only the first progress callback switches the view to PrinterUpdate, so that
                // page exists before its first progress event; if the device never reports
                // progress, no PrinterUpdate pong is sent.
                var isFirstProgress = true;
                device.UpdateFirmware(_imageFile, percent =>
                {
                    if (isFirstProgress)
                    {
                        isFirstProgress = false;
                        Ping(context, "PrinterUpdate");
                    }

                    Raise(context, () => DeviceUpdateProgressChange, new EventArgs<int>(percent));
                });
                // Raised only after UpdateFirmware returns; if it throws, this is skipped and Work
                // answers Error.
                Raise(context, () => DeviceUpdateCompleteExpected, EventArgs.Empty);
            });
        }

        public void AssureDeviceUpdateSuccess(IHPDevice device, FirmwareImageInfo firmwareImage)
        {
            Work(context =>
            {
                // Exact string match with the expected version, so "2.1" against "2.1 " fails and
                // answers Error.
                if (device.FirmwareVersion == firmwareImage.Version)
                {
                    Raise(context, () => DeviceUpdateSuccess, EventArgs.Empty);
                }
                else
                {
                    Ping(context, "Error");
                }
            });
        }

        public void RegisterForWebServices()
        {
            Work(Register);
        }

        public void ProxyConfigurationSettings(ProxyConfiguration proxyConfiguration)
        {
            Work(context =>
            {
                _device.ProxyConfiguration = proxyConfiguration;
                Register(context);
            });
        }

        public string GetOptInUrl()
        {
            return "http://" + _device.Address + "/";
        }

        /// <summary>
        /// Always pings RegisteringPrinter first. A rejected password leads to PasswordProtected
        /// alone when none was set, and to PasswordProtected followed by Error when one was. A
        /// WebException leads to ProxySettings, and any other exception goes on to Work's handler.
        /// </summary>
        private void Register(SynchronizationContext context)
        {
            Ping(context, "RegisteringPrinter");
            try
            {
                _device.RegisterForWebServices(DevicePassword);
                Ping(context, "FinishPage");
            }
            catch (UnauthorizedAccessException)
            {
                Ping(context, "PasswordProtected");
                if (!string.IsNullOrEmpty(DevicePassword))
                {
                    Ping(context, "Error");
                }
            }
            catch (WebException)
            {
                Ping(context, "ProxySettings");
            }
        }

        /// <summary>
        /// Runs the work on the thread pool; a failure answers "Error".
        /// </summary>
        private void Work(Action<SynchronizationContext> work)
        {
            // Read on the calling thread before queueing, because the pool thread would see a
            // different context.
            var context = SynchronizationContext.Current;
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    work(context);
                }
                catch (Exception e)
                {
                    _logger.Log("[App] " + e.Message);
                    Ping(context, "Error");
                }
            });
        }

        private void Ping(SynchronizationContext context, string name)
        {
            _logger.Log("[App] Pong " + name);
            Raise(context, () => Pong, new EventArgs<string>(name));
        }

        /// <summary>
        /// Raises an event to those listening when it is delivered.
        /// </summary>
        private void Raise<T>(SynchronizationContext context, Func<EventHandler<T>> eventHandler, T args) where T : EventArgs
        {
            Raise(context, () =>
            {
                // The handler is read at delivery time, so subscribers added before the post runs
                // still receive the event.
                var handler = eventHandler();
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }

        private static void Raise(SynchronizationContext context, Action raise)
        {
            // With no context, the handlers run at once on the current thread; otherwise Post
            // queues them to run later.
            if (context == null)
            {
                raise();
            }
            else
            {
                context.Post(state => raise(), null);
            }
        }
    }
}
