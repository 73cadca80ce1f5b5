namespace IXVEVO.WebServices.OptIn.App
{
    /// <summary>
    /// How the user came to opt in.
    /// </summary>
    public enum OptInMethod
    {
        Software,
        ControlPanel
    }
}
