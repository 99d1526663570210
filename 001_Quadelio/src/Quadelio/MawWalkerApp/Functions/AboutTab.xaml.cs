/*
 * About tab bound to a new ThemeCatalog; it opens a link in the default shell handler when its
 * hyperlink is clicked.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using AdbControl;

namespace Quadelio.MawWalkerApp.Functions;

/// <summary>
///     AboutTab.xaml 的交互逻辑
/// </summary>
public partial class AboutTab : UserControl
{
    public AboutTab()
    {
        // Assigned before InitializeComponent so the XAML bindings resolve against it from the
        // start.
        DataContext = new ThemeCatalog();
        InitializeComponent();
    }

    private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // The target comes from Resources.GithubUrl(), not e.Uri.
        Process.Start(new ProcessStartInfo(AdbControl.Resources.GithubUrl()) { UseShellExecute = true });
    }
}
