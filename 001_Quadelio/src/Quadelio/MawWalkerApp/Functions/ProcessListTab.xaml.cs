/*
 * Shows the processes reported by AppCatalog.WsaInstance in a grid, reloading on load, on a
 * Refresh click, or periodically while MonitorToggle is on. LoadProcesses fetches the list, fills
 * in each entry's package and app name, sorts it and replaces the grid's source. The shared
 * timer's Elapsed handler runs on a worker thread, so it posts the reload to the UI dispatcher.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors.Core;
using AdbControl;

namespace Quadelio.MawWalkerApp.Functions
{
    public partial class ProcessListTab : UserControl
    {
        /// <summary>
        /// Static, so every instance shares this timer, and each constructor call adds another
        /// Elapsed handler to it.
        /// </summary>
        public static readonly Timer RefreshTimer = new Timer();

        private int _refreshTimerInterval = 2;

        public ProcessListTab()
        {
            InitializeComponent();
            RefreshTimer.AutoReset = true;
            RefreshTimer.Elapsed += (sender, args) => Application.Current.Dispatcher.InvokeAsync(async () => await LoadProcesses());

            MonitorToggle.OnCommand = new ActionCommand(() =>
            {
                // Converts seconds to the milliseconds Timer expects, e.g. 2 becomes 2000.
                RefreshTimer.Interval = TimeSpan.FromSeconds(_refreshTimerInterval).TotalMilliseconds;
                RefreshTimer.Start();
            });
            MonitorToggle.OffCommand = new ActionCommand(() => RefreshTimer.Stop());
        }

        private async void ProcessListTab_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loading the tab always resets monitoring to off, keeping timer and toggle in step.
            RefreshTimer.Enabled = false;
            MonitorToggle.IsOn = false;

            try
            {
                await LoadProcesses();
            }
            catch (Exception exception)
            {
                Diagnostics2.LogException(exception);
            }
        }

        private async void Refresh_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                await LoadProcesses();
            }
            catch (Exception exception)
            {
                Diagnostics2.LogException(exception);
            }
        }

        private async Task LoadProcesses()
        {
            var services = await AppCatalog.WsaInstance.GetProcessesAsync();
            services.ForEach(temp =>
            {
                // The package name is the text before the first colon, e.g. "com.app:remote" gives
                // "com.app"; a name without a colon stays whole.
                var split = temp.ProcessName.Split(':').First();

                temp.PackageName = split;
                temp.AppName = AppCatalog.GetAppName(split);
            });

            // Negating the CPU comparison puts the busiest processes first; ties fall back to
            // ordinal name order.
            services.Sort((a, b) =>
            {
                var result = a.CpuTimePercentage.CompareTo(b.CpuTimePercentage);
                if (result != 0) return -result;
                return string.Compare(a.ProcessName, b.ProcessName, StringComparison.Ordinal);
            });

            ProcessGrid.ItemsSource = services;
        }
    }
}
