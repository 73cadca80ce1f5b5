/*
 * Declares the handler signature that receives a sender and LocaleChangedEventArgs.
 */
namespace IXVEVO.WebServices.OptIn.GUI.Localization
{
    public delegate void LocaleChangedEventHander(object sender, LocaleChangedEventArgs e);
}
