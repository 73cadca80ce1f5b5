/*
 * Shows the final page, where only Next is enabled and Cancel, Exit, the close button and any
 * overlay are turned off; Next shuts the application down.
 */
using Caliburn.Core.Metadata;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    [PerRequest(typeof(IFinishPageViewModel))]
    public class FinishPageViewModel : PresentedViewModelBase, IFinishPageViewModel
    {
        protected override void OnInitialize()
        {
            IsCancelEnabled = false;
            IsExitEnabled = false;
            IsCloseButtonEnabled = false;
            IsNextEnabled = true;
            CloseOverlay();

            base.OnInitialize();
        }

        public override bool OnNextAction()
        {
            ShutdownApp();
            return true;
        }
    }
}
