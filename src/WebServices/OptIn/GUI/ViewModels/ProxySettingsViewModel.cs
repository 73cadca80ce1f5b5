using System;
using Caliburn.Core.Metadata;
using Com.HP.App.Device.DeviceSettings;
using IXVEVO.WebServices.OptIn.GUI.Overlays;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    /// <summary>
    /// Printer Proxy Settings View Model
    /// </summary>
    [PerRequest(typeof(IProxySettingsViewModel))]
    public class ProxySettingsViewModel : PresentedViewModelBase, IProxySettingsViewModel, IPasswordEntryPanelModel
    {
        #region Private Fields

        /// <summary>
        /// m_proxyEnabled backs ProxyServerEnabled, NotProxyServerEnabled and
        /// SettingsStackPanelEnabled.
        /// </summary>
        private bool                m_proxyEnabled;
        private string              m_proxyServer;
        private ushort              m_proxyPort;
        private string              m_proxyUserName;
        /// <summary>
        /// m_proxyPassword backs both ProxyPassword and PreparedPassword, so either binding edits
        /// the same value.
        /// </summary>
        private string              m_proxyPassword;
        /// <summary>
        /// Backs both AuthenticationCheckBox and AuthenticationGroup.
        /// </summary>
        private bool                m_authenticationCheckBox;
        private bool                m_isDisplayCharactersChecked;

        #endregion Private Fields  

        #region Protected Methods

        /// <summary>
        /// Set initial state for viewmodel.
        /// </summary>
        protected override void OnInitialize()
        {
            // Parameters from device that are displayed in view.
            IsCancelEnabled = true;
            IsExitEnabled = false;
            IsCloseButtonEnabled = true;
            IsNextEnabled = true;            

            // Each value is copied only when the device configuration and that value are non-null.
            // Otherwise the field keeps its default: false, null or port 0.
            if (DeviceProxyConfiguration != null && DeviceProxyConfiguration.ProxyConfigEnabled != null)
            {
                m_proxyEnabled = DeviceProxyConfiguration.ProxyConfigEnabled.Value;                
            }

            // Only the first resource URI is shown. An empty array or a null first entry leaves
            // the server null.
            if (DeviceProxyConfiguration != null && DeviceProxyConfiguration.ProxyConfigResourceUris != null && DeviceProxyConfiguration.ProxyConfigResourceUris.Length > 0 && DeviceProxyConfiguration.ProxyConfigResourceUris[0] != null)
            {
                m_proxyServer = DeviceProxyConfiguration.ProxyConfigResourceUris[0];                
            }

            if (DeviceProxyConfiguration != null && DeviceProxyConfiguration.ProxyConfigPort != null)
            {
                m_proxyPort = DeviceProxyConfiguration.ProxyConfigPort.Value;                
            }
                      
            if (DeviceProxyConfiguration != null && DeviceProxyConfiguration.ProxyConfigUserName != null)
            {
                m_proxyUserName = DeviceProxyConfiguration.ProxyConfigUserName;                
            }

            if (DeviceProxyConfiguration != null && DeviceProxyConfiguration.ProxyConfigPassword != null)
            {
                m_proxyPassword = DeviceProxyConfiguration.ProxyConfigPassword;                
            }

            // Here the base initialization runs last, after the button states and fields are set.
            base.OnInitialize();
        }

        #endregion Protected Methods

        #region ViewModel Properties

        /// <summary>
        /// Radio buttons 'ProxyServerEnabled'.
        /// </summary>
        public bool ProxyServerEnabled
        {
            get
            {
                return m_proxyEnabled;
            }
            set
            {
                // Setting either radio property raises change for the other one and for the
                // settings panel, since all three read the same field. No change is raised for the
                // property itself.
                m_proxyEnabled = value;
                NotifyOfPropertyChange("NotProxyServerEnabled");
                NotifyOfPropertyChange("SettingsStackPanelEnabled");
            }
        }

        /// <summary>
        /// Radio buttons 'NotProxyServerEnabled'.
        /// </summary>
        public bool NotProxyServerEnabled
        {
            get
            {
                return !m_proxyEnabled;
            }
            set
            {
                m_proxyEnabled = !value;
                NotifyOfPropertyChange("ProxyServerEnabled");
                NotifyOfPropertyChange("SettingsStackPanelEnabled");
            }
        }

        /// <summary>
        /// Proxy Server Settings Enabled.
        /// </summary>
        public bool SettingsStackPanelEnabled
        {
            get
            {
                return m_proxyEnabled;
            }
        }

        /// <summary>
        /// Proxy Server setting textbox text.
        /// </summary>
        public string ProxyServer
        {
            get
            {
                return m_proxyServer;
            }

            set
            {
                // The setters for server, port, user name and password raise no change
                // notification.
                m_proxyServer = value;
            }
        }

        /// <summary>
        /// Proxy Server Port setting textbox text.
        /// </summary>
        public ushort ProxyPort
        {
            get
            {
                return m_proxyPort;
            }

            set
            {
                m_proxyPort = value;
            }
        }

        /// <summary>
        /// Gets or sets proxy server username, used for authentication.
        /// </summary>
        public string ProxyUserName
        {
            get
            {
                return m_proxyUserName;
            }

            set
            {
                m_proxyUserName = value;
            }
        }

        /// <summary>
        /// Gets or sets proxy server password, used for authentication.
        /// </summary>
        public string ProxyPassword
        {
            get
            {
                return m_proxyPassword;
            }

            set
            {
                m_proxyPassword = value;
            }
        }

        /// <summary>
        /// If proxy requires authentication then this is checked true
        /// and passwords textboxes are enabled.
        /// </summary>
        public bool AuthenticationCheckBox
        {
            get
            {
                return m_authenticationCheckBox;
            }
            set
            {
                m_authenticationCheckBox = value;
                // AuthenticationGroup mirrors this value, so its bindings are refreshed here.
                NotifyOfPropertyChange("AuthenticationGroup");
            }
        }

        /// <summary>
        /// If proxy requires authentication then this is true
        /// and passwords textboxes are enabled.
        /// </summary>
        public bool AuthenticationGroup
        {
            get
            {
                return m_authenticationCheckBox;
            }
        }


        /// <summary>
        /// Set proxy settings to device.
        /// </summary>
        /// <returns>True to inform that status is set.</returns>
        public override bool OnNextAction()
        {
            // If user chooses to set proxy settings.
            if (ProxyServerEnabled)
            {
                // A fresh configuration is built rather than editing the device one. Fields not
                // set below are not carried over from the device.
                ProxyConfiguration proxyConf = new ProxyConfiguration();

                proxyConf.ProxyConfigEnabled = true;
                    
                // With no server entered, ProxyConfigResourceUris is not set at all, rather than
                // set to an array holding null.
                if (m_proxyServer != null)
                {
                    proxyConf.ProxyConfigResourceUris = new string[] { m_proxyServer };
                }
                
                // The port is always sent. It is 0 when neither the device nor the user supplied
                // one.
                proxyConf.ProxyConfigPort = m_proxyPort;

                // Credentials are sent only when authentication is checked. Otherwise the loaded
                // user name and password are left out.
                if (AuthenticationCheckBox)
                {
                    proxyConf.ProxyConfigUserName = m_proxyUserName;
                    // The converter turns the prepared password back into plain text. Without one,
                    // the stored value is sent as it is.
                    proxyConf.ProxyConfigPassword = UndoPreparedPasswordConverter != null ? UndoPreparedPasswordConverter(m_proxyPassword) : m_proxyPassword;
                }

                // The new configuration replaces the device one before ProxyConfigurationSettings
                // is called.
                DeviceProxyConfiguration = proxyConf;
                ProxyConfigurationSettings();
            }
            else
            {
                // Without a proxy, nothing is written to the device and registration starts
                // directly.
                RegisterForWebServices();
            }

            return true;
        }

        /// <summary>
        /// Cancel OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnCancelAction()
        {
            ShowOverlay<CancelOverlay>();
            return true;
        }

        /// <summary>
        /// Close view
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnCloseAction()
        {
            // Closing the window asks for confirmation through the same cancel overlay.
            return OnCancelAction();
        }

        /// <summary>
        /// User is exiting OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnYesOverlayAction()
        {
            CloseOverlay();
            ShutdownApp();
            return true;
        }

        /// <summary>
        /// User selected No to exiting OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnNoOverlayAction()
        {
            CloseOverlay();
            return true;
        }

        /// <summary>
        /// User selected Retry to exiting OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnRetryOverlayAction()
        {
            CloseOverlay();
            return true;
        }

        /// <summary>
        /// User selected Exit from Overlay.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnExitOverlayAction()
        {
            CloseOverlay();
            ShutdownApp();
            return true;
        }

        #endregion ViewModel Properties

        #region ViewModel Properties for Password

        /// <summary>
        /// Shares m_proxyPassword with ProxyPassword. Unlike the password page, setting it does not
        /// change Next.
        /// </summary>
        public string PreparedPassword
        {
            get
            {
                return m_proxyPassword;
            }

            set
            {
                m_proxyPassword = value;
            }
        }

        public void DisplayPasswordCharacters(bool isChecked)
        {
            // Only IsDisplayCharactersChecked is refreshed. PreparedPassword is not raised again
            // here.
            m_isDisplayCharactersChecked = isChecked;
            NotifyOfPropertyChange(() => IsDisplayCharactersChecked);
        }

        public bool IsDisplayCharactersChecked 
        {
            get
            {
                return m_isDisplayCharactersChecked;
            }
        }

        /// <summary>
        /// View has method to convert prepared password to real unsecure password.
        /// If converter is true (converting succeeded) this viewmodel has to sent converted
        /// unsecure password to webservices libraries.
        /// </summary>
        public Func<string, string> UndoPreparedPasswordConverter { get; set; }
        #endregion
    }

}
