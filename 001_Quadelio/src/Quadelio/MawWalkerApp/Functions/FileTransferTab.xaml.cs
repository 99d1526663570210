/*
 * Lets the user browse a device file system in a grid, pull files from it to a local save location
 * and push local files into the current directory. Every listing goes through GoToPath, which
 * fills FileGrid from AppCatalog.WsaInstance and updates CurrentPath, and the navigation helpers
 * record the directory they left on the pathBuffer stack only when that listing succeeds. Back
 * pops that stack, Up moves to the parent, and Enter, double-click or the Open item enters a
 * directory or downloads a file. Transfers clear context.IsIdleStatus while they run and show any
 * error through Diagnostics2.
 */
using AdbControl;
using Quadelio.MawWalkerApp.Utils;

using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quadelio.MawWalkerApp.Functions
{
    /// <summary>
    /// FileTransferTab.xaml 的交互逻辑
    /// </summary>
    public partial class FileTransferTab : UserControl
    {
        /// <summary>
        /// The path is kept on the bound SettingsModel rather than in a field, so controls bound to
        /// DirectoryPath follow each navigation.
        /// </summary>
        private string CurrentPath { 
            get => context.DirectoryPath;
            set => context.DirectoryPath = value;
        }

        private readonly SettingsModel context = new SettingsModel();
        /// <summary>
        /// Back history: the top holds the directory most recently left, and an entry is pushed
        /// only after the new listing succeeds.
        /// </summary>
        private readonly Stack<string> pathBuffer = new Stack<string>();

        public FileTransferTab()
        {
            InitializeComponent();
            DataContext = context;
            // Pressing Enter in the path box lists the typed path without adding a history entry,
            // and errors are shown instead of escaping the async lambda.
            _ = PathTextBox.InputBindings.Add(new KeyBinding(new Microsoft.Xaml.Behaviors.Core.ActionCommand(async () =>
            {
                try
                {
                    _ = await GoToPath(PathTextBox.Text);
                }
                catch (Exception err)
                {
                    Diagnostics2.ShowException(err);
                }
            }), Key.Return, ModifierKeys.None));
        }

        private async void Grid_Loaded(object sender, RoutedEventArgs build)
        {
            // History is reset on every load, and the initial listing swallows errors, so a device
            // that is not reachable leaves the tab empty.
            pathBuffer.Clear();
            try
            {
                _ = await GoToPath();
            }
            catch { }
        }

        private async Task GobackTopPath()
        {
            if (pathBuffer.Count == 0) return;
            // Peek rather than Pop keeps the entry when listing fails; with [/a, /b] on the stack,
            // going back lists /b and only then pops it, leaving /a with Back still enabled.
            string path = pathBuffer.Peek();
            if (await GoToPath(path))
            {
                pathBuffer.Pop();
                BackButton.IsEnabled = pathBuffer.Count > 0;
            }
        }

        private async Task GoUpPath()
        {
            string newPath = PathUtil.GetParentPath(CurrentPath);
            // Captured before GoToPath overwrites CurrentPath, so the directory being left is what
            // gets pushed.
            string _pathBuffer2 = CurrentPath;
            // When the parent equals the current path there is nothing above it, so no listing or
            // history change happens.
            if (newPath.Equals(CurrentPath)) return;
            if(await GoToPath(newPath)) AddToPathBuffer(_pathBuffer2);
        }

        private async Task OpenChildDirectoryAsync(string path, string name)
        {
            string newPath = PathUtil.MaWBackSplash(path, name);
            // Saved before navigating for the same reason as in GoUpPath.
            string _pathBuffer2 = CurrentPath;
            try
            {
                if (await GoToPath(newPath)) AddToPathBuffer(_pathBuffer2);
            }
            catch (Exception err)
            {
                Diagnostics2.ShowException(err);
            }
        }

        /// <summary>
        /// 请异步转到指定路径
        /// </summary>
        private async Task<bool> GoToPath(string path = "/sdcard/")
        {
            // Returns false without listing or touching CurrentPath when the instance is not
            // running, and callers then add no history. Errors from GetFilesAsync pass to the caller.
            if (!AppCatalog.WsaInstance.IsDeviceOnline()) return false;
            FileGrid.ItemsSource = await AppCatalog.WsaInstance.GetFilesAsync(path);
            CurrentPath = path;
            // Up is disabled only when the listed path equals AppSettingsDefaults.LogPath.
            UpButton.IsEnabled = !AppSettingsDefaults.LogPath.Equals(path);
            FileGrid.Focus();
            // Moves keyboard focus from the grid onto its first element, so keyboard input reaches
            // the listed items.
            if (FileGrid.Items.Count > 0) FileGrid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            return true;
        }

        private void AddToPathBuffer(string path)
        {
            pathBuffer.Push(path);
            BackButton.IsEnabled = true;
        }

        private async void DoubleClick_Open(object sender, MouseButtonEventArgs e)
        {
            await OpenSelectedItemAsync();
        }

        /// <summary>
        /// 退格返还
        /// </summary>
        private async void FilesView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                await OpenSelectedItemAsync();
                // Marking the key handled keeps Enter and Backspace from being processed further
                // once acted on.
                e.Handled = true;
            }
            else if (e.Key == Key.Back)
            {
                await GobackTopPath();
                e.Handled = true;
            }
        }

        private async void Up_Click(object sender, RoutedEventArgs e)
        {
            await GoUpPath();
        }

        private async void Back_Click(object sender, RoutedEventArgs e)
        {
            await GobackTopPath();
        }

        private async void OpenItem_Click(object sender, RoutedEventArgs e)
        {
            await OpenSelectedItemAsync();
        }

        private async void Download_Click(object sender, RoutedEventArgs e)
        {
            // Requires a selected FileEntry with a non-blank name.
            if (!(FileGrid.SelectedItem is FileEntry item) || string.IsNullOrWhiteSpace(item.Filename)) return;
            // Directories cannot be downloaded through this button.
            if (item.Type != RunStyle.File) return;
            _ = await UIOpenFileAsync(item.ParentPath, item.Filename);
        }

        private async void Upload_Click(object sender, RoutedEventArgs e)
        {
            await UIAddFileAsync(CurrentPath);
        }

        private async Task RefreshAsync()
        {
            _ = await GoToPath(CurrentPath);
        }

        private async Task OpenSelectedItemAsync()
        {
            if (!(FileGrid.SelectedItem is FileEntry item) || string.IsNullOrWhiteSpace(item.Filename)) return;//不是wsa元素
            // A directory is entered and a file is downloaded, while an entry of any other type
            // does nothing.
            if (item.Type == RunStyle.Dir) await OpenChildDirectoryAsync(item.ParentPath, item.Filename);
            if (item.Type == RunStyle.File) await DownloadItemAsync(item.ParentPath, item.Filename);
        }

        private async Task DownloadItemAsync(string path, string name)
        {
            _ = await UIOpenFileAsync(path, name);
        }

        /// <summary>
        /// UI提示添加文件
        /// </summary>
        private async Task UIAddFileAsync(string path)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // A cancelled dialog returns before the busy flag is touched.
            if (dialog.ShowDialog() != true) return;
            try
            {
                // The busy flag is restored in finally whether the push succeeds or throws.
                context.IsIdleStatus = false;

                string file = dialog.FileName;
                string remoteFilename = PathUtil.GetFilename(file);
                // The remote target is the given directory joined with the local file's name, so
                // the upload keeps its name.
                string newPath = PathUtil.MaWBackSplash(path, remoteFilename);
                await AppCatalog.WsaInstance.PushFileAsync(file, newPath, CancellationToken.None);
                // Re-lists the current directory so the pushed file appears, without changing
                // history.
                await RefreshAsync();
            }
            catch (Exception err)
            {
                Diagnostics2.ShowException(err);
            }
            finally
            {
                context.IsIdleStatus = true;
            }
        }
        
        /// <summary>
        /// UI提示打开文件
        /// </summary>
        private async Task<string> UIOpenFileAsync(string path, string name)
        {
            SaveFileDialog saveFile_Dialog = new SaveFileDialog()
            {
                FileName = name
            };
            // An empty string means the user cancelled, and the catch below returns the same value
            // on failure.
            if (saveFile_Dialog.ShowDialog() != true) return string.Empty;
            try
            {
                context.IsIdleStatus = false;

                //下载至文件夹
                string oldFile = PathUtil.MaWBackSplash(path, name);
                await AppCatalog.WsaInstance.PullFileAsync(oldFile, saveFile_Dialog.FileName, CancellationToken.None);
                // After the pull finishes, the remote and local paths are handed to
                // Notifier.ProcessRun together with two failure message entries.
                Notifier.ProcessRun(Diagnostics2.GetResourceString(Property.comspecPath), oldFile + Property.backSplash + saveFile_Dialog.FileName, new Dictionary<string, string>() { { AppSettingsDefaults.CacheDirectory, Property.cOpen }, { AppSettingsDefaults.TempDirectory, saveFile_Dialog.FileName } },
                    new List<Tuple<string, string, string>>()
                    {
                        new Tuple<string, string, string>(Diagnostics2.GetResourceString(Property.fileOpenFailed), AppSettingsDefaults.IconsDirectory, Property.fileOpenFailedDesc),
                        new Tuple<string, string, string>(Diagnostics2.GetResourceString(Property.missOpenMethod), AppSettingsDefaults.IconsDirectory, Property.missOpenMethodDesc)
                    });
                // On success the local save path is returned, which current callers discard.
                return saveFile_Dialog.FileName;
            }
            catch (Exception err)
            {
                Diagnostics2.ShowException(err);
                return string.Empty;
            }
            finally
            {
                context.IsIdleStatus = true;
            }
        }
    }
}
