/*
 * Event arguments with no members beyond those of System.EventArgs.
 */
using System;

namespace IXVEVO.WebServices.OptIn.GUI.Localization
{
    public class LocaleChangedEventArgs : EventArgs
    {
    }
}
