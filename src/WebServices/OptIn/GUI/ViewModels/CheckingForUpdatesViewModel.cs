/*
 * Drives the checking-for-updates page: on start it enables only the close button, and it answers
 * overlay buttons by retrying the web services enable request, closing the overlay, or shutting
 * the application down. Close and Cancel both show the cancel overlay, and Yes on that overlay
 * exits.
 */
using Caliburn.Core.Invocation;
using Caliburn.Core.Metadata;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;
using IXVEVO.WebServices.OptIn.GUI.Overlays;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    [PerRequest(typeof(ICheckingForUpdatesViewModel))]
    public class CheckingForUpdatesViewModel : PresentedViewModelBase, ICheckingForUpdatesViewModel
    {
        protected override void OnInitialize()
        {
            IsCancelEnabled = false;
            IsCloseButtonEnabled = true;
            IsExitEnabled = false;
            IsNextEnabled = false;
            base.OnInitialize();
        }

        public override bool OnRetryOverlayAction()
        {
            // Retry repeats the same enable request through the shell's app object, and that
            // request is skipped when the shell is in UI-only mode.
            YesEnableWS();
            return true;
        }

        public override bool OnExitOverlayAction()
        {
            ShutdownApp();
            return true;
        }

        public override bool OnCancelAction()
        {
            ShowOverlay<CancelOverlay>();
            return true;
        }

        public override bool OnCloseAction()
        {
            return OnCancelAction();
        }
   
        public override bool OnNoOverlayAction()
        {
            CloseOverlay();
            return true;
        }

        public override bool OnYesOverlayAction()
        {
            ShutdownApp();
            return true;
        }
    }
}
