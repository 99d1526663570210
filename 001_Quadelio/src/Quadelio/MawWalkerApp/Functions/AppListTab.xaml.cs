/*
 * Tab that lists installed packages from AppCatalog.WsaInstance in a grid and acts on the selected
 * AppItem. Start, Launch and Stop each make one shell call, wait one or two seconds, then reload
 * the whole list. Stop asks for confirmation first and marks the view model busy. Extract creates
 * a shortcut and retries with the package name as the label on FileNotFoundException.
 */
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System;
using System.IO;
using AdbControl;

namespace Quadelio.MawWalkerApp.Functions;

/// <summary>
///     AppListTab.xaml 的交互逻辑
/// </summary>
public partial class AppListTab : UserControl
{
    /// <summary>
    /// Also serves as the DataContext, and Stop_OnClick toggles its IsIdleStatus.
    /// </summary>
    private readonly StatusViewModel _viewModel = new();

    public AppListTab()
    {
        DataContext = _viewModel;
        InitializeComponent();
    }

    /// <summary>
    /// This is an async void handler, so the empty catch keeps a failed first load from escaping.
    /// The grid just stays unfilled.
    /// </summary>
    private async void AppListTab_OnLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            await RefreshAppListAsync();
        }
        catch (Exception)
        {
        }
    }

    private async void Start_OnClick(object sender, RoutedEventArgs e)
    {
        try
        {
            if (appsGrid.SelectedItem is not AppItem app) return;
            await AppCatalog.WsaInstance.ExecuteShellAsync(app.PackageName);
            // Waits 1 s before reloading so the list is read after the call has had time to act.
            await Task.Delay(TimeSpan.FromSeconds(1));
            await RefreshAppListAsync();
        }
        catch (Exception exception)
        {
            Diagnostics2.ShowException(exception);
        }
    }

    private async void Launch_OnClick(object sender, RoutedEventArgs e)
    {
        try
        {
            if (appsGrid.SelectedItem is not AppItem app) return;
            await AppCatalog.WsaInstance.RunShellSuffixAsync(app.PackageName);
            await Task.Delay(TimeSpan.FromSeconds(2));
            await RefreshAppListAsync();
        }
        catch (Exception exception)
        {
            Diagnostics2.ShowException(exception);
        }
    }

    private async void Stop_OnClick(object sender, RoutedEventArgs e)
    {
        // The selection check and the confirmation sit outside the try. A No answer returns before
        // the busy flag changes.
        if (appsGrid.SelectedItem is not AppItem app) return;
        if (MessageBox.Show(Diagnostics2.GetResourceString(AdbControl.Resources.agw()),
                Diagnostics2.GetResourceString(AdbControl.Resources.agx()), MessageBoxButton.YesNo,
                MessageBoxImage.Exclamation) != MessageBoxResult.Yes) return;
        _viewModel.IsIdleStatus = false;
        try
        {
            await AppCatalog.WsaInstance.RunShellArgumentAsync(app.PackageName);
            await Task.Delay(TimeSpan.FromSeconds(2));
            await RefreshAppListAsync();
        }
        catch (Exception exception)
        {
            Diagnostics2.ShowException(exception);
        }
        finally
        {
            // Runs after success or an error alike, so the tab does not stay non-idle.
            _viewModel.IsIdleStatus = true;
        }
    }

    private async Task RefreshAppListAsync()
    {
        // Each action ends here, reloading the full package list rather than patching rows.
        appsGrid.ItemsSource = await AppCatalog.WsaInstance.GetInstalledPackagesAsync();
    }

    private async void Extract_OnClick(object sender, RoutedEventArgs e)
    {
        try
        {
            if (appsGrid.SelectedItem is not AppItem app) return;
            var packageName = app.PackageName;
            var appName = (!string.IsNullOrWhiteSpace(app.Label)) ? app.Label : packageName;

            var exception = await AppCatalog.CreateShortcutAsync(packageName, appName);
            // CreateShortcutAsync reports failure by returning the exception rather than throwing
            // it; null means success.
            switch (exception)
            {
                case null:
                    Diagnostics2.hg(Diagnostics2.GetResourceString(AdbControl.Resources.agv()));
                    return;
                // For example, if the label "Foo" fails with FileNotFoundException, the call is
                // repeated with the package name for both arguments. A second failure is thrown.
                case FileNotFoundException:
                    exception = await AppCatalog.CreateShortcutAsync(packageName, packageName);
                    if (exception == null)
                        Diagnostics2.hg(Diagnostics2.GetResourceString(AdbControl.Resources.agv()));
                    else
                        throw exception;

                    break;
                // Any other failure is thrown into the catch below so that it is shown.
                default:
                    throw exception;
            }
        }
        catch (Exception ex)
        {
            Diagnostics2.ShowException(ex);
        }

        return;
    }
}
