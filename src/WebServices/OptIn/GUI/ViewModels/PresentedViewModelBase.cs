/*
 * Gives wizard pages one base that forwards their navigation flags, overlays and shared models to
 * a single injected ShellViewModel, so pages change the shell's state instead of holding their
 * own. Pages override the virtual button and overlay handlers, whose defaults here return false.
 * Device operations go through WSOptInApp and are skipped when the shell is in UI-only mode. The
 * shell must be injected before these members are used, since nearly all of them read through it.
 */
using System;
using System.Linq.Expressions;
using Caliburn.Core.Invocation;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.WebServices.Common.Logging;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;
using IXVEVO.WebServices.OptIn.App;
using Unity;
using Com.HP.App.Device;
using Com.HP.App.Device.DeviceSettings;
using System.Windows.Controls;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    public abstract class PresentedViewModelBase : Presenter
    {
        protected ShellViewModel _shellViewModel;
        private bool _isAppShutdown;

        /// <summary>
        /// Setting these flags writes straight to the shell, so the last page to set them decides
        /// which buttons are shown.
        /// </summary>
        public bool IsNextEnabled
        {
            get { return _shellViewModel.IsNextEnabled; }
            set { _shellViewModel.IsNextEnabled = value; }
        }

        public bool IsCancelEnabled
        {
            get { return _shellViewModel.IsCancelEnabled; }
            set { _shellViewModel.IsCancelEnabled = value; }
        }

        public bool IsExitEnabled
        {
            get { return _shellViewModel.IsExitEnabled; }
            set { _shellViewModel.IsExitEnabled = value; }
        }


        public bool IsCloseButtonEnabled
        {
            // The mapping is inverted: enabled means the shell's HideCloseButton is false.
            get { return !_shellViewModel.HideCloseButton; }
            set { _shellViewModel.HideCloseButton = !value; }
        }

        public void UpdateNavigationState(bool nextEnabled, bool cancelEnabled, bool exitEnabled, bool closeButtonEnabled)
        {
            IsNextEnabled = nextEnabled;
            IsCancelEnabled = cancelEnabled;
            IsExitEnabled = exitEnabled;
            IsCloseButtonEnabled = closeButtonEnabled;
        }

        public override void Initialize()
        {
            // Uses the concrete runtime type name, for example FinishPageViewModel, and sets it
            // before base.Initialize so the OnInitialize log line can include it.
            DisplayName = GetType().Name;
            base.Initialize();
        }

        protected override void OnInitialize()
        {
            Logger.Log(string.Format("[GUI] {0} ---> OnInitialize", DisplayName));
            base.OnInitialize();
        }


        [InjectionMethod]
        public void InjectShellViewModel(ShellViewModel shellViewModel)
        {
            _shellViewModel = shellViewModel;
        }

        public IWSOptInApp WSOptInApp
        {
            get { return _shellViewModel.WSOptInApp; }
        }

        public ILogger Logger
        {
            get { return _shellViewModel.Logger; }
        }

        public virtual bool OnCloseAction()
        {
            return false;
        }

        public virtual bool OnExitAction()
        {
            return false;
        }

        public virtual bool OnCancelAction()
        {
            return false;
        }

        public virtual bool OnNextAction()
        {
            return false;
        }

        public virtual bool OnRetryOverlayAction()
        {
            return false;
        }

        public virtual bool OnExitOverlayAction()
        {
            return false;
        }

        public virtual bool OnYesOverlayAction()
        {
            return false;
        }

        public virtual bool OnNoOverlayAction()
        {
            return false;
        }

        protected void NotifyOfPropertyChange<TProp>(Expression<Func<TProp>> lambdaExpression)
        {
            // Expects a member access such as () => IsYesSelected, which yields the name
            // "IsYesSelected"; any other lambda body fails the cast with InvalidCastException.
            var expr = (MemberExpression)lambdaExpression.Body;

            base.NotifyOfPropertyChange(expr.Member.Name);
        }

        public object CurrentOverlay
        {
            get { return _shellViewModel.CurrentOverlay; }
        }

        public bool IsAppShutdown
        {
            get { return _isAppShutdown; }
        }

        protected void ShutdownApp()
        {
            // Cancel is reported to the shell first, and only then is the window closed on the UI
            // thread.
            _shellViewModel.OnCancelAccepted();

            try
            {
                Execute.OnUIThread(() =>  _shellViewModel.Close());
            }
            catch(NotSupportedException)
            {
            }

            // A NotSupportedException from the UI-thread close is ignored, and the flag is set
            // either way, so IsAppShutdown becomes true even when that close threw.
            _isAppShutdown = true;
        }

        protected void ShowOverlay<TOverlay>() where TOverlay : UserControl, new()
        {
            _shellViewModel.ShowOverlay<TOverlay>();
        }

        protected void CloseOverlay()
        {
            _shellViewModel.CloseOverlay();
        }

        public OptInMethod OptInModel
        {
            get { return _shellViewModel.OptInModel; }
        }

        public StartupModel StartupModel
        {
            get { return _shellViewModel.StartupModel; }
        }

        protected IHPDevice SelectedDevice
        {
            get { return _shellViewModel.SelectedDevice; }
        }

        protected FirmwareImageInfo FWImageInfo
        {
            get { return _shellViewModel.FWImageInfo; }
        }

        public string EWSEnableUrl
        {
            get
            {
                // Without a selected device this returns a fixed marker string instead of asking
                // WSOptInApp for the opt-in URL.
                return SelectedDevice != null ? WSOptInApp.GetOptInUrl() : "[http://[SelectedDevice-NOTFOUND]]";
            }
        }

        protected ProxyConfiguration DeviceProxyConfiguration
        {
            get { return _shellViewModel.DeviceProxyConfiguration; }
            set { _shellViewModel.DeviceProxyConfiguration = value; }
        }

        private void DoPing(Action pingAction)
        {
            // In UI-only mode each WSOptInApp call wrapped below is skipped, so pages can be shown
            // without contacting a device.
            if (!_shellViewModel.ShowUIOnly)
            {
                pingAction.Invoke();
            }
        }

        protected void YesEnableWS()
        {
            // The lambda reads SelectedDevice and OptInModel at the moment it runs, which here is
            // during this call.
            DoPing( () => { WSOptInApp.YesEnableWS(SelectedDevice, OptInModel); } );
        }

        protected void StartFirmwareDownload()
        {
            DoPing( () => { WSOptInApp.StartFirmwareDownload(SelectedDevice, FWImageInfo); });
        }

        protected void RegisterForWebServices()
        {
            DoPing( () => { WSOptInApp.RegisterForWebServices(); });
        }

        protected void ProxyConfigurationSettings()
        {
            DoPing( () => { WSOptInApp.ProxyConfigurationSettings(_shellViewModel.DeviceProxyConfiguration); });
        }

        protected void CancelFirmwareDownload()
        {
            DoPing(() => { WSOptInApp.CancelFileDownload(); });
        }

        protected void UpdateDeviceRetry()
        {
            DoPing(() => { WSOptInApp.UpdateDevice(SelectedDevice, FWImageInfo); });
        }

        protected void AssureUpdateDeviceSuccess()
        {
            DoPing(() => { WSOptInApp.AssureDeviceUpdateSuccess(SelectedDevice, FWImageInfo); });
        }

        protected string DevicePassword
        {
            // Unlike the calls above, this setter is not wrapped in DoPing, so it passes the value
            // on in UI-only mode too.
            set { WSOptInApp.DevicePassword = value; }
        }

    }
}
