using System;
using Caliburn.Core.Metadata;
using IXVEVO.WebServices.OptIn.GUI.Overlays;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    /// <summary>
    /// Printer Password View Model
    /// </summary>
    [PerRequest(typeof(IPasswordProtectedViewModel))]
    public class PasswordProtectedViewModel : PresentedViewModelBase, IPasswordProtectedViewModel, IPasswordEntryPanelModel
    {
        #region Private Fields

        /// <summary>
        /// Holds the password in the prepared form set by the view. It is converted back only in
        /// OnNextAction.
        /// </summary>
        private string m_passwordValue;

        #endregion Private Fields

        #region Protected Methods

        /// <summary>
        /// Set initial state for viewmodel.
        /// </summary>
        protected override void OnInitialize()
        {
            // Base initialization runs first, so the button states set below are the ones left in
            // effect.
            base.OnInitialize();

            // What buttons should be enabled.
            IsExitEnabled = false;
            IsCancelEnabled = true;
            // Next stays disabled until a non-empty password arrives through PreparedPassword.
            IsNextEnabled = false;
        }       

        #endregion Protected Methods

        #region ViewModel Properties 

        /// <summary>
        /// Gets or sets for preparing password.
        /// </summary>
        public string PreparedPassword
        {
            get 
            {
                return m_passwordValue;
            }
            
            set 
            { 
                // Every set recomputes Next before storing: enabled only for a non-null, non-empty
                // value.
                SetNextButtonVisibility(!string.IsNullOrEmpty(value));
                m_passwordValue = value;
            }
        }

        /// <summary>
        /// View has method to convert prepared password to real unsecure password.
        /// If converter is true (converting succeeded) this viewmodel has to sent converted
        /// unsecure password to webservices libraries.
        /// </summary>
        public Func<string, string> UndoPreparedPasswordConverter { get; set; }

        /// <summary>
        /// Are password characters displayed in view.
        /// </summary>
        public bool IsDisplayCharactersChecked { get; set; }

        /// <summary>
        /// Show/Hide view text.
        /// </summary>
        public void DisplayPasswordCharacters(bool isShowTextChecked)
        {
            if (isShowTextChecked)
            {
                IsDisplayCharactersChecked = true;
                NotifyOfPropertyChange(() => IsDisplayCharactersChecked);
            }
            else
            {
                IsDisplayCharactersChecked = false;
                NotifyOfPropertyChange(() => IsDisplayCharactersChecked);
            }

            // PreparedPassword is raised again so bindings re-read the value after the display
            // mode changes.
            NotifyOfPropertyChange(() => PreparedPassword);
        }

        /// <summary>
        /// Store the entered password and register for web services.
        /// </summary>
        public override bool OnNextAction()
        {
            // Without a converter, the prepared value is used as it is. The same value becomes
            // both the device password and the shell's user password before registering.
            var unsecurePassword = UndoPreparedPasswordConverter != null ? UndoPreparedPasswordConverter(m_passwordValue) : m_passwordValue;            
            this.DevicePassword = _shellViewModel.UserPassword = unsecurePassword;
            RegisterForWebServices();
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
        /// User selected No to exiting or cancelling OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnNoOverlayAction()
        {
            CloseOverlay();
            return true;
        }

        /// <summary>
        /// Retry with new password.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnRetryOverlayAction()
        {
            CloseOverlay();
            // After the overlay closes, Next is enabled only if a password is still present. This
            // is the same rule as in the setter.
            if (!string.IsNullOrEmpty(this.PreparedPassword))
            {
                IsNextEnabled = true;
            }
            else
            {
                IsNextEnabled = false;
            }
            return true;
        }

        #endregion ViewModel Properties

        #region Private Methods

        /// <summary>
        /// Enable/Disable Next button.
        /// </summary>
        private void SetNextButtonVisibility(bool enabled)
        {
            IsNextEnabled = enabled;
        }

        #endregion Private Methods
    }
}
