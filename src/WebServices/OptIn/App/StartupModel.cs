/*
 * Command-line settings for one run: printer address, expected firmware image, UI-only flag and
 * opt-in method.
 */
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;

namespace IXVEVO.WebServices.OptIn.App
{
    public class StartupModel
    {
        public string DeviceAddress { get; set; }
        public FirmwareImageInfo FirmwareImage { get; set; }
        public bool ShowUIOnly { get; set; }
        public OptInMethod OptInMethod { get; set; }
    }
}
