/*
 * Lets the user pick an APK file and install it through AppCatalog.WsaInstance, reporting each
 * outcome in StatusLabel. Browsing only fills PathBox; Install_Click reads that text, locks the
 * controls through SetBusy while the install is awaited, and unlocks them in finally. Once an
 * install has been attempted, the catalog is refreshed after a one-second pause.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using Microsoft.Win32;
using AdbControl;

namespace Quadelio.MawWalkerApp.Functions
{
    public partial class InstallAppTab : UserControl
    {
        public InstallAppTab() { InitializeComponent(); }

        private void FileSelect_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Filter = AdbControl.Resources.ApkFileFilter()
            };

            if (dialog.ShowDialog() == true)
            {
                PathBox.Text = dialog.FileName;
            }
        }

        private async void Install_Click(object sender, RoutedEventArgs e)
        {
            string apkPath = PathBox.Text.Trim();
            // An empty or whitespace-only path shows an error and returns before SetBusy, so no
            // install or refresh happens.
            if (string.IsNullOrWhiteSpace(apkPath))
            {
                StatusLabel.Content = Diagnostics2.GetResourceString(AdbControl.Resources.ErrApkFileRequired());
                return;
            }
            StatusLabel.Content = Diagnostics2.GetResourceString(AdbControl.Resources.DoingInstallWithCheck());
            SetBusy(true);

            try
            {
                bool success = await AppCatalog.WsaInstance.InstallApkAsync(apkPath);
                if (success)
                {
                    StatusLabel.Content = Diagnostics2.GetResourceString(AdbControl.Resources.MsgSuccessInstalled());
                }
                else
                {
                    // If the resource lookup returns null, the bracketed failure text is shown
                    // instead.
                    StatusLabel.Content = Diagnostics2.GetResourceString(AdbControl.Resources.MsgFailed()) ?? AdbControl.Resources.FailWithBracket();
                }
            }
            catch (Exception ex)
            {
                // A thrown exception is reported as the failure text, a separator, and the
                // exception message.
                StatusLabel.Content = Diagnostics2.GetResourceString(AdbControl.Resources.MsgFailed()) + AdbControl.Resources.ColonWithSpace() + ex.Message;
            }
            finally
            {
                // In finally, so the controls are unlocked even when the install throws.
                SetBusy(false);
            }

            // Runs after success, a false result, or a caught exception alike.
            await Task.Delay(TimeSpan.FromSeconds(1));
            AppCatalog.RefreshCatalog();
        }

        private void SetBusy(bool isBusy)
        {
            // UI鎖定：禁用按鈕，顯示進度條
            BrowseButton.IsEnabled = !isBusy;
            InstallButton.IsEnabled = !isBusy;
            // Hidden keeps the bar's layout space while it is invisible.
            ProgressBar.Visibility = isBusy ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
