/*
 * Loads the shared style ResourceDictionary from a relative pack URI on first access and caches it
 * in a static field, so later reads return that same instance.
 */
using System;
using System.Windows;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    public static class SharedDictionaryManager
    {
        private static ResourceDictionary _sharedDictionary;

        #region Public Properties

        public static ResourceDictionary SharedDictionary
        {
            get
            {
                if (_sharedDictionary == null)
                {
                    var uri = new Uri("/HP.WebServices.OptIn.GUI;component/Resources/Styles/CommonStyles.xaml",                    
                                       UriKind.Relative);

                    // The cast throws InvalidCastException if the XAML's root element is not a
                    // ResourceDictionary.
                    _sharedDictionary = (ResourceDictionary)Application.LoadComponent(uri);
                }

                return _sharedDictionary;
            }
        }

        #endregion
    }
}
