/*
 * Calls start work on the printer or on the firmware download, and results come back only as
 * events, so a caller subscribes before calling. Progress events carry counts and percentages, and
 * the other events only signal.
 */
using System;
using Com.HP.App.Device;
using Com.HP.App.Device.DeviceSettings;
using IXVEVO.WebServices.Common.Tools;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;

namespace IXVEVO.WebServices.OptIn.App
{
    /// <summary>
    /// The wizard's app layer: works on the printer and answers each call with Pong,
    /// naming the view element to show next.
    /// </summary>
    public interface IWSOptInApp
    {
        event EventHandler<EventArgs<string>> Pong;
        /// <summary>
        /// In WSOptInApp, Value is the bytes received and Value2 the percentage.
        /// </summary>
        event EventHandler<EventArgs<int, int>> FileDownloadProgressChange;
        event EventHandler<EventArgs> FileDownloadComplete;
        event EventHandler<EventArgs<int>> DeviceUpdateProgressChange;
        event EventHandler<EventArgs> DeviceUpdateCompleteExpected;
        event EventHandler<EventArgs> DeviceUpdateSuccess;

        /// <summary>
        /// Write-only: callers set it, and the app sends it when it registers the printer.
        /// </summary>
        string DevicePassword { set; }

        void YesEnableWS(IHPDevice device, OptInMethod optInMethod);
        void StartFirmwareDownload(IHPDevice device, FirmwareImageInfo firmwareImage);
        void CancelFileDownload();
        void UpdateDevice(IHPDevice device, FirmwareImageInfo firmwareImage);
        void AssureDeviceUpdateSuccess(IHPDevice device, FirmwareImageInfo firmwareImage);
        void RegisterForWebServices();
        void ProxyConfigurationSettings(ProxyConfiguration proxyConfiguration);
        string GetOptInUrl();
    }
}
