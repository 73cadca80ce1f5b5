using System.Windows.Controls;
using Caliburn.PresentationFramework.ApplicationModel;
using Com.HP.App.Device;
using Com.HP.App.Device.DeviceSettings;
using IXVEVO.WebServices.Common.Logging;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;
using IXVEVO.WebServices.OptIn.App;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    /// <summary>
    /// The wizard's window: holds what the pages share, shows them and routes the buttons to them.
    /// </summary>
    public class ShellViewModel : Presenter
    {
        private bool _isNextEnabled;
        private bool _isCancelEnabled;
        private bool _isExitEnabled;
        private bool _hideCloseButton;
        private PresentedViewModelBase _currentPage;
        private object _currentOverlay;

        public ShellViewModel(IWSOptInApp app, ILogger logger, StartupModel startupModel, IHPDevice device)
        {
            WSOptInApp = app;
            Logger = logger;
            StartupModel = startupModel;
            SelectedDevice = device;
            DeviceProxyConfiguration = device.ProxyConfiguration;
        }

        public IWSOptInApp WSOptInApp { get; private set; }
        public ILogger Logger { get; private set; }
        public StartupModel StartupModel { get; private set; }
        public IHPDevice SelectedDevice { get; private set; }
        public ProxyConfiguration DeviceProxyConfiguration { get; set; }
        public string UserPassword { get; set; }
        public IAppSysWindow Window { get; set; }

        public OptInMethod OptInModel
        {
            get { return StartupModel.OptInMethod; }
        }

        public FirmwareImageInfo FWImageInfo
        {
            get { return StartupModel.FirmwareImage; }
        }

        public bool ShowUIOnly
        {
            get { return StartupModel.ShowUIOnly; }
        }

        public bool IsNextEnabled
        {
            get { return _isNextEnabled; }
            set { _isNextEnabled = value; NotifyOfPropertyChange("IsNextEnabled"); }
        }

        public bool IsCancelEnabled
        {
            get { return _isCancelEnabled; }
            set { _isCancelEnabled = value; NotifyOfPropertyChange("IsCancelEnabled"); }
        }

        public bool IsExitEnabled
        {
            get { return _isExitEnabled; }
            set { _isExitEnabled = value; NotifyOfPropertyChange("IsExitEnabled"); }
        }

        public bool HideCloseButton
        {
            get { return _hideCloseButton; }
            set { _hideCloseButton = value; NotifyOfPropertyChange("HideCloseButton"); }
        }

        public PresentedViewModelBase CurrentPage
        {
            get { return _currentPage; }
            private set { _currentPage = value; NotifyOfPropertyChange("CurrentPage"); }
        }

        public object CurrentOverlay
        {
            get { return _currentOverlay; }
            private set { _currentOverlay = value; NotifyOfPropertyChange("CurrentOverlay"); }
        }

        public void YesOverlayAction()
        {
            CurrentPage.OnYesOverlayAction();
        }

        public void NoOverlayAction()
        {
            CurrentPage.OnNoOverlayAction();
        }

        public void RetryOverlayAction()
        {
            CurrentPage.OnRetryOverlayAction();
        }

        public void ExitOverlayAction()
        {
            CurrentPage.OnExitOverlayAction();
        }

        public void ShowOverlay<TOverlay>() where TOverlay : UserControl, new()
        {
            CurrentOverlay = new TOverlay();
        }

        public void CloseOverlay()
        {
            CurrentOverlay = null;
        }

        /// <summary>
        /// The user has left the wizard: the current page shuts down.
        /// </summary>
        public void OnCancelAccepted()
        {
            if (CurrentPage != null)
            {
                CurrentPage.Shutdown();
            }
        }

        public void Close()
        {
            if (Window != null)
            {
                Window.Close();
            }
        }
    }
}
