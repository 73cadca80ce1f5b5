namespace IXVEVO.EPrint.GUI.ViewModels
{
    /// <summary>
    /// The error categories we currently have.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// Underlying values run 0 to 3 in declaration order; reordering changes them.
        /// </summary>
        FileDownloadFailure,
        DeviceCommunicationFailure,
        DeviceNotReadyForUpdate,
        DeviceUpdateFailure
    }
}
