namespace IXVEVO.EPrint.GUI.ViewModels
{
    /// <summary>
    /// Defines from where the user clicked 'Next'.
    /// </summary>
    public enum ButtonFunctionType
    {
        /// <summary>
        /// Values follow declaration order from 0; inserting a member renumbers all later ones.
        /// </summary>
        PasswordNext,
        PrintersFoundNext,
        PrintersNotFoundNext,
        RetryFileDownloadFailure,
        RetryUpdateDevice,
        RetryEWSLaunch,
        RetryDeviceCommunicationFailure,
        Cancel,
        Exit,
        Hidden,
        Finish
    }
}
