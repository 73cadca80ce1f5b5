using System;
using System.Threading;
using Caliburn.Core.Invocation;
using Caliburn.Core.Metadata;
using Caliburn.PresentationFramework.Actions;
using IXVEVO.WebServices.Common.Tools;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;
using IXVEVO.WebServices.OptIn.GUI.Overlays;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    /// <summary>
    /// Printer Update Viewmodel
    /// </summary>
    [PerRequest(typeof(IPrinterUpdateViewModel))]
    public class PrinterUpdateViewModel : PresentedViewModelBase, IPrinterUpdateViewModel
    {
        #region Event Members

        /// <summary>
        /// Update is complete and waiting for automatic next action.
        /// </summary>
        public event EventHandler AutoNextWaitStarted;

        /// <summary>
        /// 2 seconds waiting for automatic next action has ended.
        /// </summary>
        public event EventHandler AutoNextWaitEnded;
        #endregion Event Members

        #region Private Fields
        bool _isUpdateSuccess;
        int _currentPercentage;
        bool _isCompleteExpected;
        /// <summary>
        /// Guards OnNextAction so that registration starts at most once, whether from the automatic
        /// wait or from the user's Next.
        /// </summary>
        bool _hasNextActionInvoked;
        #endregion Private Fields

        #region ViewModel Overrides

        /// <summary>
        /// Set initial state for viewmodel.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // What buttons should be enabled.
            IsCloseButtonEnabled = false;    // Disable close button.
            IsCancelEnabled = false;
            IsExitEnabled = false;
            // All buttons stay disabled while the update runs. OnAppUpdateSuccess enables them.
            IsNextEnabled = false;

            // Subscribed at initialization, before UpdateProgress runs, so a complete-expected
            // signal is caught even before progress events are wired.
            WSOptInApp.DeviceUpdateCompleteExpected += OnAppDeviceUpdateCompleteExpected;
        }

        /// <summary>
        /// Firmware update is complete.
        /// Start updating progressbar.
        /// </summary>
        [AsyncAction(BlockInteraction = true)]
        public void UpdateProgress()
        {
            // The progress and success handlers are attached only when UpdateProgress runs, not in
            // OnInitialize.
            WSOptInApp.DeviceUpdateProgressChange += OnAppUpdateProgressChange;
            WSOptInApp.DeviceUpdateSuccess += OnAppUpdateSuccess;
        }

        /// <summary>
        /// Clean up memory.
        /// </summary>
        public override void Shutdown()
        {
            WSOptInApp.DeviceUpdateProgressChange -= OnAppUpdateProgressChange;
            base.Shutdown();
        }
        #endregion ViewModel Overrides

        #region Application Events
        internal void OnAppDeviceUpdateCompleteExpected(object sender, System.EventArgs e)
        {
            // The flag is set before AssureUpdateDeviceSuccess is called.
            IsCompleteExpected = true;
            AssureUpdateDeviceSuccess();
        }

        /// <summary>
        /// Update success happened.
        /// </summary>
        internal void OnAppUpdateSuccess(object sender, System.EventArgs a)
        {
            // Enable next
            IsNextEnabled = true;
            // Cancel and close become available again once the update has succeeded.
            IsCancelEnabled = true;
            IsExitEnabled = false;
            IsCloseButtonEnabled = true;  // Enable close button.

            // Show success text info.
            IsUpdateSuccess = true;

            // Set progressbar to 100% with success.
            CurrentPercentage = 100;

            // Start waiting 2 seconds for automatic next action.
            StartAutoNextWait();
        }

        private void StartAutoNextWait()
        {
            // Raised before the work item is queued, so AutoNextWaitStarted always comes before
            // AutoNextWaitEnded.
            if(AutoNextWaitStarted != null)
            {
                AutoNextWaitStarted(this, System.EventArgs.Empty);
            }
            
            // The 2000 ms sleep runs on a thread-pool thread so the UI thread is not blocked. The
            // follow-up is marshalled back with Execute.OnUIThread because it raises events and
            // calls OnNextAction.
            ThreadPool.QueueUserWorkItem(o =>
                                         {
                                             Thread.Sleep(2000);
                                             Execute.OnUIThread(() =>
                                                                    {
                                                                        OnAutoNextAction();
                                                                    });
                                         });
        }

        private void OnAutoNextAction()
        {
            if(AutoNextWaitEnded != null)
            {
                AutoNextWaitEnded(this, System.EventArgs.Empty);
            }

            // If the user already pressed Next during the wait, _hasNextActionInvoked makes this
            // call do nothing more.
            OnNextAction();
        }

        /// <summary>
        /// Event handler for progress update.
        /// </summary>
        internal void OnAppUpdateProgressChange(object sender, EventArgs<int> e)
        {
            // The value is passed through as received, with no clamping to 0-100.
            CurrentPercentage = e.Value;
        }

        #endregion Application Events

        #region ViewModel Properties

        /// <summary>
        /// Gets or sets if update is success.
        /// Update success is one event signaling that the process is over, but it is normal
        /// that the printer will restart, so status can't be checked anymore. 
        /// </summary>
        public bool IsUpdateSuccess
        {
            get
            {
                return _isUpdateSuccess;
            }
            set
            {
                if (_isUpdateSuccess != value)
                {
                    _isUpdateSuccess = value;
                    NotifyOfPropertyChange(() => IsUpdateSuccess);
                }
            }
        }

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

        public bool IsCompleteExpected
        {
            get
            {
                return _isCompleteExpected;
            }
            set
            {
                if(_isCompleteExpected != value)
                {
                    _isCompleteExpected = value;
                    NotifyOfPropertyChange(()=>IsCompleteExpected);
                }
            }
        }

        /// <summary>
        /// Retry to update firmware.
        /// </summary>
        public override bool OnRetryOverlayAction()
        {
            // A retry repeats the same check used when completion is expected.
            AssureUpdateDeviceSuccess();
            return true;
        }

        /// <summary>
        /// Go to next step.
        /// </summary>
        /// <returns>True for 'action is handled'.</returns>
        public override bool OnNextAction()
        {
            if (!_hasNextActionInvoked)
            {
                _hasNextActionInvoked = true;
                RegisterForWebServices();
            }
         
            return true;
        }
        #endregion ViewModel Properties
    }
}
