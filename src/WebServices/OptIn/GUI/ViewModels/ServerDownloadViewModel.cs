using Caliburn.Core.Metadata;
using Caliburn.PresentationFramework.Actions;
using IXVEVO.WebServices.OptIn.GUI.Overlays;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;
using IXVEVO.WebServices.Common.Tools;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    /// <summary>
    /// Server Download Viewmodel
    /// </summary>
    [PerRequest(typeof(IServerDownloadViewModel))]
    public class ServerDownloadViewModel : PresentedViewModelBase, IServerDownloadViewModel
    {
        #region Private Fields
        private int _currentPercentage;
        #endregion Private Fields

        #region ViewModel Overrides

        /// <summary>
        /// Set initial state for viewmodel.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // What buttons should be enabled.
            IsCancelEnabled = true;
            IsExitEnabled = false;
            IsNextEnabled = false;
            IsCloseButtonEnabled = true; // Enable close button.

            // Cleared at start, so a retry begins by downloading rather than by updating the
            // device.
            IsDownloadComplete = false;
        }

        /// <summary>
        /// Updating progressbar during firmware download.
        /// </summary>
        [AsyncAction(BlockInteraction = true)]
        public void UpdateProgress()
        {
            // Handlers are attached only when UpdateProgress runs. Shutdown detaches both.
            WSOptInApp.FileDownloadProgressChange += OnAppFileDownloadProgressChange;
            WSOptInApp.FileDownloadComplete += OnAppFileDownloadComplete;
        }
        #endregion ViewModel Overrides

        #region Application Events

        /// <summary>
        /// Downloading event handler.
        /// </summary>
        internal void OnAppFileDownloadProgressChange(object sender, EventArgs<int, int> e)
        {
            // Only the second value of the event is shown as the percentage. The first is not used
            // here.
            CurrentPercentage = e.Value2;
        }

        private void OnAppFileDownloadComplete(object sender, System.EventArgs e)
        {
            // Set before UpdateDeviceRetry, so a later retry tries the device update again instead
            // of downloading again.
            IsDownloadComplete = true;
            // Forces the bar to 100 even if the last progress event reported less.
            CurrentPercentage = 100;
            UpdateDeviceRetry();
        }

        /// <summary>
        /// Clean up memory.
        /// </summary>
        public override void Shutdown()
        {
            WSOptInApp.FileDownloadProgressChange -= OnAppFileDownloadProgressChange;
            WSOptInApp.FileDownloadComplete -= OnAppFileDownloadComplete;
            base.Shutdown();
        }
        #endregion Application Events

        #region ViewModel Properties
        /// <summary>
        /// Gets or sets the current progress refresh percentage.
        /// </summary>
        public int CurrentPercentage
        {
            get
            {
                return _currentPercentage;
            }
            set
            {
                if (_currentPercentage != value)
                {
                    _currentPercentage = value;
                    NotifyOfPropertyChange(() => CurrentPercentage);
                }
            }
        }

        /// <summary>
        /// Retry repeats the step that was reached: the device update once the file is downloaded,
        /// otherwise the download.
        /// </summary>
        public override bool OnRetryOverlayAction()
        {
            // If firmware downloaded then try setting it to device.
            // Otherwise retry downloading.
            if(IsDownloadComplete)
            {
                // Retry update.
                UpdateDeviceRetry();
            }
            else
            {
                // Retry download.
                StartFirmwareDownload();
            }            

            return true;
        }

        /// <summary>
        /// User is exiting OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnExitOverlayAction()
        {
            ShutdownApp();
            return true;
        }

        /// <summary>
        /// Cancel OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnCancelAction()
        {
            // On this page, cancel stops the download instead of showing the cancel overlay.
            CancelFirmwareDownload();
            return true;
        }

        /// <summary>
        /// Cancel OptIn.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnCloseAction()
        {
            return OnCancelAction();
        }

        /// <summary>
        /// Gets or sets if firmware is downloaded from the server.
        /// </summary>
        public bool IsDownloadComplete
        {
            get;
            set;
        }
        #endregion ViewModel Properties
    }
}
