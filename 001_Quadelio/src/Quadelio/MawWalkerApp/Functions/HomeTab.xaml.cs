/*
 * A WPF tab that checks for a device over ADB, shows whether it is connected and offers device
 * actions. On load it reads the ADB version and tries a connection with an empty endpoint. If no
 * device answers, it shows a backup endpoint box, whose Connect button runs the same check with
 * the typed address. All handlers share one view model that drives the bindings. Button handlers
 * report any exception through Diagnostics2 instead of letting it escape.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AdbControl;

namespace Quadelio.MawWalkerApp.Functions
{
    /// <summary>
    /// Interaction logic for HomeTab.xaml
    /// </summary>
    public partial class HomeTab : UserControl
    {
        /// <summary>
        /// The single view model that every handler updates. It is set as DataContext before
        /// InitializeComponent, so the XAML bindings have their source as soon as they are created.
        /// </summary>
        private readonly MainViewModel ViewModel = new MainViewModel();

        public HomeTab()
        {
            this.DataContext = ViewModel;
            InitializeComponent();
        }

        /// <summary>
        /// As an async void event handler, nothing awaits it, so every failure must be caught here.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Hidden until a connection attempt finds no device.
            ViewModel.BackupEndpointVisibility = Visibility.Collapsed;
            try
            {
                ViewModel.AdbVersion = await AppCatalog.WsaInstance.GetAdbVersionTextAsync();
                await CheckHomeOper();
            }
            catch (Exception exception)
            {
                statusLabel.Content = $"{Diagnostics2.GetResourceString(a.Resources._35)}{a.Resources._36}{exception.Message}";
                ViewModel.IsWsaConnected = false;
            }
        }

        /// <summary>
        /// An empty ipConn (from Window_Loaded) and a typed, trimmed address (from
        /// BtnAddEndpoint_Click) go through the same path. Blank ConnectAsync output counts as no
        /// device.
        /// </summary>
        private async Task CheckHomeOper(string ipConn = "")
        {
            var adbDevices = await AppCatalog.WsaInstance.ConnectAsync(ipConn);
            if (string.IsNullOrWhiteSpace(adbDevices))
            {
                statusLabel.Content = Diagnostics2.GetResourceString(a.Resources._32);
                ViewModel.IsWsaConnected = false;
                ViewModel.BackupEndpointVisibility = Visibility.Visible;
                // Re-enables Connect so the user can try another address. On success it stays
                // false.
                ViewModel.BackupEndpointIsIdle = true;
                return;
            }

            statusLabel.Content = Diagnostics2.GetResourceString(a.Resources._33) + a.Resources._34 + adbDevices;
            ViewModel.IsWsaConnected = true;
            // If this throws, the caller's catch sets IsWsaConnected back to false, even though it
            // was just set true.
            ViewModel.BasicInfo = await AppCatalog.WsaInstance.GetDeviceInfoAsync();
        }

        private void OpenSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdbActions.OpenSettings();
            }
            catch (Exception ex)
            {
                Diagnostics2.ShowException(ex);
            }
        }

        private async void RefreshWsa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await AppCatalog.WsaInstance.RebootDeviceAsync();
            }
            catch (Exception ex)
            {
                Diagnostics2.ShowException(ex);
            }
        }

        private void OpenFiles_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdbActions.OpenFiles();
            }
            catch (Exception ex)
            {
                Diagnostics2.ShowException(ex);
            }
        }

        private async void BtnAddEndpoint_Click(object sender, RoutedEventArgs e)
        {
            var ipConn = endpointTextBox.Text;
            // Blank input is ignored without changing the status or the button state.
            if (string.IsNullOrWhiteSpace(ipConn))
            {
                return;
            }

            // The Connect button stays disabled while the lookup runs. It comes back on when no
            // device is found or the lookup fails.
            ViewModel.BackupEndpointIsIdle = false;
            ipConn = ipConn.Trim();
            try
            {
                await CheckHomeOper(ipConn);
            }
            catch (Exception exception)
            {
                statusLabel.Content = $"{Diagnostics2.GetResourceString(a.Resources._35)}{a.Resources._36}{exception.Message}";
                ViewModel.IsWsaConnected = false;
                ViewModel.BackupEndpointIsIdle = true;
            }
        }

        private async void ConnectById_Click(object sender, RoutedEventArgs e)
        {
            // The main window is hidden while GetBindDevicesId runs and shown again afterwards.
            var mainWindow = Window.GetWindow(this) as MainWindow;
            mainWindow?.HideWindow();
            var deviceId = AddressProvider.GetBindDevicesId();
            mainWindow?.ShowWindow();

            // With no device id, an error is shown and no launch is attempted.
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                Diagnostics2.Error(Diagnostics2.GetResourceString(a.Resources._41));
                return;
            }

            try
            {
                await AppCatalog.LaunchAppAsync(deviceId.Trim());
            }
            catch (Exception ex)
            {
                Diagnostics2.ShowException(ex);
            }
        }
    }
}
