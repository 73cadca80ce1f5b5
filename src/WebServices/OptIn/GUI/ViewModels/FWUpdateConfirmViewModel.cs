/*
 * Runs the firmware update confirmation page, where the user picks Yes or No. Yes enables Next,
 * and Next starts the firmware download. No disables Cancel, enables Exit and shows an overlay
 * about skipping the update. The shared Yes and No overlay handlers branch on whether the cancel
 * overlay or the skip overlay is showing, so the same button means different things on each.
 */
using Caliburn.Core.Metadata;
using Caliburn.PresentationFramework.Actions;
using IXVEVO.WebServices.OptIn.GUI.Overlays;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    [PerRequest(typeof(IFWUpdateConfirmViewModel))]
    public class FWUpdateConfirmViewModel : PresentedViewModelBase, IFWUpdateConfirmViewModel
    {
        private bool _isYesSelected;
        private bool _isNoSelected;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Runs after base initialization, so each new page starts with neither choice selected
            // and any leftover overlay closed.
            UnselectAll();
        }

        public void UnselectAll()
        {
            _isYesSelected = false;
            _isNoSelected = false;
            IsExitEnabled = false;
            IsNextEnabled = false;
            IsCancelEnabled = true;
            IsCloseButtonEnabled = true;
            CloseOverlay();
            NotifyOfPropertyChange("");
        }

        [AsyncAction(BlockInteraction=true)]
        public void YesSelected()
        {
            IsNextEnabled = true;
            IsCancelEnabled = true;
            IsExitEnabled = false;
            _isYesSelected = true;
            _isNoSelected = false;
            NotifyOfPropertyChange("");
        }

        public bool IsYesSelected
        {
            get { return _isYesSelected; }
        }

        
        [AsyncAction(BlockInteraction=true)]
        public void NoSelected()
        {
            IsNextEnabled = false;
            IsCancelEnabled = false;
            IsExitEnabled = true;
            _isNoSelected = true;
            _isYesSelected = false;
            NotifyOfPropertyChange("");
            // The overlay is shown after the notification, so the page beneath it already reflects
            // the No choice.
            ShowOverlay<NoFWUpdateChosenOverlay>();
        }

        public bool IsNoSelected
        {
            get { return _isNoSelected; }
        }

        public override bool OnNextAction()
        {
            StartFirmwareDownload();
            return true;
        }

        public override bool OnCancelAction()
        {
            ShowOverlay<CancelOverlay>();
            return true;
        }

        public override bool OnYesOverlayAction()
        {
            // A null overlay also counts as not the cancel overlay. Yes on the skip overlay
            // dismisses it and returns to the choice, while Yes on the cancel overlay exits.
            if (CurrentOverlay is CancelOverlay == false)
            {
                CloseOverlay();
            }
            else
            {
                ShutdownApp();
            }
            
            return true;
        }

        public override bool OnNoOverlayAction()
        {
            // Mirrors the Yes handler: No on the skip overlay exits, and No on the cancel overlay
            // only closes it.
            if (CurrentOverlay is CancelOverlay == false)
            {
                ShutdownApp();
            }
            else
            {
                CloseOverlay();
            }

            return true;
        }
    }
}
