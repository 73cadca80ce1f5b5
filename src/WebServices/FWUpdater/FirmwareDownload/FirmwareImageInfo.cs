namespace IXVEVO.WebServices.FWUpdater.FirmwareDownload
{
    /// <summary>
    /// The firmware image that the printer should run, and where to download it.
    /// </summary>
    public class FirmwareImageInfo
    {
        public string Version { get; set; }
        public string Url { get; set; }
    }
}
