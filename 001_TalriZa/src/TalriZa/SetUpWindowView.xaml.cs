/*
 * Code-behind for the setup wizard window. It takes the view model that the application already
 * holds and binds it to the window and its wizard button panel. It opens the frame on the target
 * selection page and makes F5 run the drive list refresh. Once the window handle exists, a message
 * hook turns device arrival and removal into a static event. Closing the window always runs the
 * view model's close command.
 */
namespace TalriZa {
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Interop;
  using System.Windows.Input;

  using TalriZa.Commands;
  using TalriZa.Common;
  using TalriZa.SetUpWizard;
  using NBEngineLib;
  using TalriZa.SetupWizard.ViewModels;

  /// <summary>
  /// Interaction logic for SetUpWindowView.xaml
  /// </summary>
  public partial class SetUpWindowView : CustomToolWindow {
    /// <summary>
    /// The event is static, so subscribers hear about device changes from any setup window that has
    /// hooked its messages; it is raised from the static WindowProc.
    /// </summary>
    public static event System.Windows.Forms.MethodInvoker DeviceChanged;

    public SetUpWindowView() {
      InitializeComponent();
      var app = App.Current as App;
      var viewModel     = app.SetupWindowViewModelInatance;
      // The target selection view model gets this window as its owner.
      viewModel.TargetSelectionViewModel.Owner = this;

       // The KeyCommand is not stored here; it binds the F5 gesture on this window to the refresh
       // drive list command.
       new KeyCommand(new KeyGesture(Key.F5), this, viewModel.TargetSelectionViewModel.RefreshDriveListCommand);

      var targetView = new TargetSelectionView();

      this.DataContext = viewModel;
      this.stackPanelWizardButtons.DataContext = viewModel;
      targetView.DataContext = viewModel.TargetSelectionViewModel;
      this.framePage.Navigate(targetView);
    }

    #region UI Events
    /// <summary>
    /// The hook is added in SourceInitialized because the HWND does not exist before then.
    /// </summary>
    private void setupWindow_SourceInitialized(object sender, EventArgs e) {
      IntPtr hwnd = new WindowInteropHelper(this).Handle;
      HwndSource.FromHwnd(hwnd).AddHook(new HwndSourceHook(WindowProc));
    }

    static IntPtr WindowProc(
    IntPtr hwnd,
    int msg,
    IntPtr wParam,
    IntPtr lParam,
    ref bool handled) {
      const int WM_DEVICECHANGE = 0x219;
      const int DBT_DEVICEARRIVAL = 0x8000;
      const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

      switch (msg) {
      case WM_DEVICECHANGE:
        // For WM_DEVICECHANGE, wParam holds the event code; only arrival and remove-complete raise
        // DeviceChanged.
        switch (wParam.ToInt32()) {
        case DBT_DEVICEARRIVAL:
        case DBT_DEVICEREMOVECOMPLETE:
          if (DeviceChanged != null )
            DeviceChanged();
          break;
        }
        break;
      }
      // Returning zero with handled left false lets WPF process every message normally.
      return IntPtr.Zero;
    }

    /// <summary>
    /// However the window closes, the main window is shown after it (the view model's close
    /// command); after Start the main window is already up and only the application's reference
    /// is cleared again.
    /// </summary>
    private void setupWindow_Closed(object sender, EventArgs e) {
      SetupWindowViewModel viewModel = this.DataContext as SetupWindowViewModel;
      if (viewModel != null)
        viewModel.CloseSetupWindowCommand.Execute(this);
    }
    #endregion
  }
}
