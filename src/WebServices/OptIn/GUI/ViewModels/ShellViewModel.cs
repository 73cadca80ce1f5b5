/*
 * Runs the wizard's page flow on the UI thread. It maps each Pong name to a view element, putting
 * in a freshly resolved page for a view or running an action for the Error overlay. Window and
 * overlay buttons go to the current page, and when that page declines Exit or Close the window
 * closes. It also holds state the pages share: the app, device, startup data, proxy settings, the
 * user's password and the enabled state of the shell buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Caliburn.PresentationFramework.ApplicationModel;
using Com.HP.App.Device;
using Com.HP.App.Device.DeviceSettings;
using IXVEVO.WebServices.Common.Logging;
using IXVEVO.WebServices.Common.Tools;
using IXVEVO.WebServices.FWUpdater.FirmwareDownload;
using IXVEVO.WebServices.OptIn.App;
using IXVEVO.WebServices.OptIn.GUI.Overlays;
using IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces;
using Unity;

namespace IXVEVO.WebServices.OptIn.GUI.ViewModels
{
    /// <summary>
    /// The wizard's window: holds what the pages share, shows them and routes the buttons to them.
    /// </summary>
    public class ShellViewModel : Presenter
    {
        private readonly IUnityContainer _container;
        private readonly List<ViewElementInfo> _viewElements;
        private bool _isNextEnabled;
        private bool _isCancelEnabled;
        private bool _isExitEnabled;
        private bool _hideCloseButton;
        private PresentedViewModelBase _currentPage;
        private object _currentOverlay;

        public ShellViewModel(IUnityContainer container, IWSOptInApp app, ILogger logger, StartupModel startupModel, IHPDevice device)
        {
            _container = container;
            // These names must match the strings WSOptInApp pings; each view's type is the
            // interface that Program registers against its page class.
            _viewElements = new List<ViewElementInfo>
            {
                View("CheckingForUpdates", typeof(ICheckingForUpdatesViewModel)),
                View("FWUpdateConfirm", typeof(IFWUpdateConfirmViewModel)),
                View("ServerDownload", typeof(IServerDownloadViewModel)),
                View("PrinterUpdate", typeof(IPrinterUpdateViewModel)),
                View("RegisteringPrinter", typeof(IRegisteringPrinterViewModel)),
                View("PasswordProtected", typeof(IPasswordProtectedViewModel)),
                View("ProxySettings", typeof(IProxySettingsViewModel)),
                View("FinishPage", typeof(IFinishPageViewModel)),
                new ViewElementInfo { Name = "Error", ElementType = ViewElementType.Overlay, Action = () => ShowOverlay<ErrorOverlay>() }
            };
            WSOptInApp = app;
            Logger = logger;
            StartupModel = startupModel;
            SelectedDevice = device;
            // Read from the device once, here.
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
            // The string passed here must match the property name, or bindings to it won't update.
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

        protected override void OnInitialize()
        {
            // Subscribed before YesEnableWS starts, so no pong can be missed, and
            // CheckingForUpdates is shown first. With ShowUIOnly no app call is made here, and the
            // shell stays on that page until something else shows another.
            WSOptInApp.Pong += OnPong;
            Show("CheckingForUpdates");
            if (!ShowUIOnly)
            {
                WSOptInApp.YesEnableWS(SelectedDevice, OptInModel);
            }

            base.OnInitialize();
        }

        private static ViewElementInfo View(string name, Type sourceType)
        {
            return new ViewElementInfo { Name = name, ElementType = ViewElementType.View, SourceType = sourceType };
        }

        private void OnPong(object sender, EventArgs<string> e)
        {
            Show(e.Value);
        }

        /// <summary>
        /// Shows the view element of that name: a view becomes the current page.
        /// </summary>
        private void Show(string name)
        {
            Logger.Log("[GUI] Show " + name);
            // Single throws if the name is unknown or listed twice; a pong of "Done", for example,
            // fails here on the UI thread.
            var element = _viewElements.Single(info => info.Name == name);
            if (element.ElementType != ViewElementType.View)
            {
                // An overlay leaves the current page in place underneath it.
                element.Action();
                return;
            }

            if (CurrentPage != null)
            {
                // The old page is shut down before the next one is resolved and initialized.
                CurrentPage.Shutdown();
            }

            // Each call resolves a new page instance, since Program registers the pages without a
            // lifetime manager, so returning to a view starts it afresh.
            var page = (PresentedViewModelBase)_container.Resolve(element.SourceType);
            // Initialized before it is assigned, so the binding only ever sees a ready page.
            page.Initialize();
            CurrentPage = page;
        }

        public void NextAction()
        {
            CurrentPage.OnNextAction();
        }

        public void CancelAction()
        {
            CurrentPage.OnCancelAction();
        }

        public void ExitAction()
        {
            // The page returns true when it has handled Exit itself; false closes the window.
            if (!CurrentPage.OnExitAction())
            {
                Close();
            }
        }

        public void CloseAction()
        {
            if (!CurrentPage.OnCloseAction())
            {
                Close();
            }
        }

        /// <summary>
        /// Overlay buttons reach the current page, not a model of the overlay's own.
        /// </summary>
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
            // Makes a new overlay each time and replaces any overlay already shown; CloseOverlay
            // sets it back to null.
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
            // Only shuts the page down; the window stays open.
            if (CurrentPage != null)
            {
                CurrentPage.Shutdown();
            }
        }

        public void Minimize()
        {
            // Window must already be set, as Program does; only Close checks it for null.
            Window.SetWindowState(WindowState.Minimized);
        }

        public void DragMove()
        {
            Window.DragMove();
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
