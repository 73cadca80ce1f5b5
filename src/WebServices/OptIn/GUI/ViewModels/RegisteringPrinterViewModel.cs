using Caliburn.Core.Metadata;
using IXVEVO.WebServices.OptIn.GUI.Overlays;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    /// <summary>
    /// Registering Printer View Model
    /// </summary> 
    [PerRequest(typeof(IRegisteringPrinterViewModel))]
    public class RegisteringPrinterViewModel : PresentedViewModelBase, IRegisteringPrinterViewModel
    {
        #region Protected Methods

        /// <summary>
        /// Set initial state for viewmodel.
        /// </summary>
        protected override void OnInitialize()
        {
            // What buttons should be enabled.
            IsCancelEnabled = false;
            IsExitEnabled = false;
            IsCloseButtonEnabled = true; // Enable close button.
            // Every button but close is disabled while registering. Close still reaches the cancel
            // overlay through OnCloseAction.
            IsNextEnabled = false;

            // Base initialization runs after the button states are set.
            base.OnInitialize();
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
        /// Close window action.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnCloseAction()
        {
            // Closing goes through the same confirmation overlay as cancel, rather than exiting
            // directly.
            return this.OnCancelAction();
        }

        /// <summary>
        /// User is exiting OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnYesOverlayAction()
        {
            this.CloseOverlay();
            this.ShutdownApp();
            return true;
        }

        /// <summary>
        /// User selected No to exiting or cancelling OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnNoOverlayAction()
        {
            this.CloseOverlay();
            return true;
        }

        /// <summary>
        /// User selected Retry to exiting OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnRetryOverlayAction()
        {
            this.CloseOverlay();
            // The overlay is closed before registration is started again.
            RegisterForWebServices();
            return true;
        }

        /// <summary>
        /// User selected Exit from Overlay.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnExitOverlayAction()
        {
            // Exit from the overlay ends the application without asking again.
            this.CloseOverlay();
            this.ShutdownApp();
            return true;
        }

        #endregion Protected Methods
    }
}
