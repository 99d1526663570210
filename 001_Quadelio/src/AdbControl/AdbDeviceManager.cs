/*
 * Wraps an adb client bound to one stored device: the constructor locates an adb executable and
 * starts the server, and ConnectAsync picks an online device and keeps it. The other methods then
 * send shell commands, sync transfers or package-manager calls to that stored device. That device
 * is the only shared state. Every public method except GetAdbVersionTextAsync and IsDeviceOnline
 * checks it first and, when it is not online, returns early, returns an empty list or false, or
 * throws in the case of GetDeviceInfoAsync. Shell output is collected in a ConsoleOutputReceiver,
 * split into lines and filtered into result objects, and blocking client calls run on Task.Run so
 * callers can await them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AdvancedSharpAdbClient;
using AdvancedSharpAdbClient.DeviceCommands;
using a;

namespace AdbControl
{
    // 一个AdvancedSharpAdbClient的包装类
    public class AdbDeviceManager
    {
        /// <summary>
        /// Created once in the constructor, after the server has been started, and used for every
        /// command.
        /// </summary>
        private readonly AdvancedAdbClient _client;
        /// <summary>
        /// Null until ConnectAsync finds a matching device. The State that IsDeviceOnline checks is
        /// the value from the GetDevices call that found it, and nothing in this class reads it
        /// again.
        /// </summary>
        private DeviceData _device;

        /// <summary>
        /// Number of connect-and-look-up rounds in ConnectAsync; each round includes a one-second
        /// wait, so a fully failed connect takes at least three seconds.
        /// </summary>
        private const int RetryTimes = 3;

        public AdbDeviceManager()
        {
            //init adb
            var exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.abu());
            // If no adb executable is next to the application, a second Resources path is used
            // only when that file exists; otherwise the first path is kept and passed to
            // StartServer as is.
            if (!File.Exists(exePath))
                if (File.Exists(Resources.abv()))
                    exePath = Resources.abv();
            var server = new AdbServer();
            server.StartServer(exePath, false);
            _client = new AdvancedAdbClient();
        }

        public bool IsDeviceOnline()
        {   // _device不为null说明连接过，然后判断是不是在线状态
            return _device != null && _device.State == DeviceState.Online;
        }

        /// <summary>
        ///     Get the adb version text
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetAdbVersionTextAsync()
        {
            // GetAdbVersion blocks, so it runs on the thread pool; this method does not need a
            // connected device.
            return await Task.Run(() => FormatAdbVersion());
        }

        /// <summary>
        ///     connect wsa
        /// </summary>
        /// <param name="ipPort"></param>
        /// <returns>return wsa model</returns>
        public async Task<string> ConnectAsync(string ipPort = "")
        {
            // Each round connects, waits a second for the device list to update, then looks for a
            // match; the loop returns at the first device found.
            for (var i = 0; i < RetryTimes; i++)
            {
                // A blank argument means the default endpoint from AppSettingsDefaults; ipPort is
                // then rewritten to the serial text that the lookups below compare against.
                if (string.IsNullOrWhiteSpace(ipPort))
                {
                    _client.Connect(new DnsEndPoint(AppSettingsDefaults.DataDirectory, AppSettingsDefaults.ServerPort));
                    ipPort = string.Format(Resources.ahm(), AppSettingsDefaults.DataDirectory, AppSettingsDefaults.ServerPort);
                }
                else
                {   // 不为空连传进来的值
                    // A caller-supplied address is connected as given, then a Resources suffix is
                    // appended before it is compared with device serials.
                    _client.Connect(ipPort);
                    ipPort += Resources.ahn();
                }
                await Task.Delay(TimeSpan.FromSeconds(1));
                // Lookups go from strictest to loosest: serial, model containing HostName and
                // online; then serial and online; then any online device whose model contains
                // HostName. The first tier with a match wins.
                var device = _client.GetDevices().FirstOrDefault(x => x.Serial.Equals(ipPort) && x.Model.Contains(AppSettingsDefaults.HostName) && DeviceState.Online.Equals(x.State));
                device ??= _client.GetDevices().FirstOrDefault(x => x.Serial.Equals(ipPort) && DeviceState.Online.Equals(x.State));
                device ??= _client.GetDevices().FirstOrDefault(d => d.Model.Contains(AppSettingsDefaults.HostName) && DeviceState.Online.Equals(d.State));
                if (device != null)
                {
                    _device = device;
                    return _device.Model;
                }
            }

            // An empty string means no device matched in any round; _device keeps whatever it held
            // before.
            return string.Empty;
        }

        /// <summary>
        ///     Remove a file on the device
        /// </summary>
        /// <param name="path"></param>
        public async Task RemoveFileAsync(string path)
        {
            if (!IsDeviceOnline())
                return;
            // The path is placed between a Resources prefix and suffix and sent as one shell
            // command; a null receiver means the output is discarded.
            await _client.ExecuteRemoteCommandAsync(Resources.ahx() + path + Resources.aaq(), _device, null, CancellationToken.None);
        }

        /// <summary>
        ///     Open a link (an app's own scheme) with the app that handles it
        /// </summary>
        /// <param name="url"></param>
        public async Task OpenUrlAsync(string url)
        {
            if (!IsDeviceOnline())
                return;
            await _client.ExecuteRemoteCommandAsync(Resources.ViewUrlPrefix() + url + Resources.aaq(), _device, null, CancellationToken.None);
        }

        /// <summary>
        ///     Get System Info
        ///     获取系统信息
        /// </summary>
        /// <returns></returns>
        public async Task<WsaBasicInfo> GetDeviceInfoAsync()
        {
            // Unlike the other device methods, this one throws when no device is online instead of
            // returning a default.
            if (!IsDeviceOnline())
                throw new Exception(Resources.aho());

            var sysInfo = new WsaBasicInfo();
            var cancellationToken = default(CancellationToken);
            var infoReceiver = new ConsoleOutputReceiver { TrimLines = true };
            // The output must yield at least two non-empty lines: the first becomes
            // AndroidVersion, the second KernelVersion; fewer lines make the indexing throw
            // IndexOutOfRangeException.
            await _client.ExecuteRemoteCommandAsync(Resources.ahp(), _device, infoReceiver, cancellationToken);
            var lines = infoReceiver.ToString().Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            sysInfo.AndroidVersion = lines[0];
            sysInfo.KernelVersion = lines[1];
            infoReceiver.Flush();
            await _client.ExecuteRemoteCommandAsync(Resources.ahq(), _device, infoReceiver, cancellationToken);
            // long.Parse throws FormatException if the extracted text is not an integer.
            var memTotal = long.Parse(aj.ii(af.hz(infoReceiver.ToString()).Value, Resources.ahr()));
            // Integer division truncates: 16,384,500 gives 16,000, since 16,384,500 / 1024 is
            // about 16000.49.
            sysInfo.TotalMemoryMb = memTotal / 1024;
            return sysInfo;
        }

        /// <summary>
        ///     Install an apk
        /// </summary>
        /// <param name="apkPath"></param>
        public async Task<bool> InstallApkAsync(string apkPath)
        {
            if (!IsDeviceOnline())
                return false;
            await Task.Run(() =>
            {
                // The stream stays open for the whole install and is closed when Install returns
                // or throws; exceptions reach the caller, so true means the install call finished.
                using (var stream = File.OpenRead(apkPath))
                {
                    _client.Install(_device, stream, Array.Empty<string>());
                }
            });
            return true;
        }

        /// <summary>
        ///     Run a shell command
        /// </summary>
        /// <param name="command"></param>
        public async Task ExecuteShellAsync(string command)
        {
            if (!IsDeviceOnline())
                return;
            // The command text is appended directly after a Resources prefix; output is discarded.
            await _client.ExecuteRemoteCommandAsync(Resources.ahs() + command, _device, null, CancellationToken.None);
        }

        /// <summary>
        ///     Run a shell command with an argument
        /// </summary>
        /// <param name="argument"></param>
        public async Task RunShellSuffixAsync(string argument)
        {
            if (!IsDeviceOnline())
                return;
            await _client.ExecuteRemoteCommandAsync(Resources.ahy() + argument + Resources.ahz(), _device, null, CancellationToken.None);
        }

        /// <summary>
        ///     uninstall package 卸载目标应用
        /// </summary>
        /// <param name="packageName"></param>
        public async Task RunShellArgumentAsync(string packageName)
        {
            if (!IsDeviceOnline())
                return;
            // Despite the method name, this uninstalls packageName; it runs on the thread pool
            // because UninstallPackage blocks.
            await Task.Run(() => _client.UninstallPackage(_device, packageName));
        }

        /// <summary>
        ///     Reboot the device
        /// </summary>
        public async Task RebootDeviceAsync()
        {
            if (!IsDeviceOnline())
                return;
            var receiver = new ConsoleOutputReceiver();
            await _client.ExecuteRemoteCommandAsync(Resources.ahw(), _device, receiver, CancellationToken.None);
        }

        /// <summary>
        ///     Pull A File
        ///     拉取文件
        /// </summary>
        /// <param name="remotePath"></param>
        /// <param name="localPath"></param>
        /// <param name="cancellationToken"></param>
        public async Task PullFileAsync(string remotePath, string localPath, CancellationToken cancellationToken = default)
        {
            if (!IsDeviceOnline())
                return;
            // File.Create creates or truncates localPath before the pull starts, so a cancelled or
            // failed pull leaves that file behind, possibly incomplete. Cancellation ends quietly,
            // while other exceptions reach the caller.
            try
            {
                await Task.Run(() =>
                {
                    using (var service = new SyncService(_client, _device))
                    using (var stream = File.Create(localPath))
                    {
                        service.Pull(remotePath, stream, null, cancellationToken);
                    }
                });
            }
            catch (OperationCanceledException)
            {
                // handle cancel
            }
        }

        /// <summary>
        ///     push a file
        /// </summary>
        /// <param name="localPath"></param>
        /// <param name="remotePath"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task PushFileAsync(string localPath, string remotePath, CancellationToken cancellationToken = default)
        {
            if (!IsDeviceOnline())
                return;
            // Cancellation through the token ends the push quietly; other exceptions, such as a
            // missing local file, reach the caller.
            try
            {
                await Task.Run(() =>
                {
                    using (var service = new SyncService(_client, _device))
                    using (var stream = File.OpenRead(localPath))
                    {
                        // DateTimeOffset.Now is sent as the pushed file's modification time.
                        service.Push(stream, remotePath, 444, DateTimeOffset.Now, null, cancellationToken);
                    }
                });
            }
            catch (OperationCanceledException)
            {
                // handle cancel
            }
        }

        /// <summary>
        ///     Get the running processes
        /// </summary>
        /// <returns></returns>
        public async Task<List<ProcessUsage>> GetProcessesAsync()
        {
            if (!IsDeviceOnline())
                return new List<ProcessUsage>();

            var receiver = new ConsoleOutputReceiver { TrimLines = true };
            await _client.ExecuteRemoteCommandAsync(Resources.aht(), _device, receiver, CancellationToken.None);
            // Each non-blank line goes to af.ia, and only results with exactly four entries are
            // kept. Entry 0 must start with the Resources.ahk prefix, and entry 1 must not start
            // with any of three Resources prefixes. Entry 2 is parsed with the invariant culture,
            // so "12.5" reads the same in any locale and non-numeric text throws FormatException.
            // Entry 3 is kept as text.
            return receiver.ToString().Split(Environment.NewLine.ToCharArray())
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .Select(s => af.ia(s))
                    .ToList()
                    .Where(l => l.Count == 4)
                    .Where(l => l[0].StartsWith(Resources.ahk()))
                    .Where(l => !l[1].StartsWith(Resources.zu()) && !l[1].StartsWith(Resources.yt()))
                    .Where(l => !l[1].StartsWith(Resources.ahl()))
                    .Select(l => new ProcessUsage
                    {
                        ProcessName = l[1],
                        CpuTimePercentage = double.Parse(l[2], CultureInfo.InvariantCulture),
                        MemoryRss = l[3]
                    }).ToList();
        }

        /// <summary>
        /// 获取当前所有用户安装的应用
        /// </summary>
        /// <returns></returns>
        public async Task<List<AppItem>> GetInstalledPackagesAsync()
        {
            if (!IsDeviceOnline())
                return new List<AppItem>();

            // Running names are fetched before the package scan and put in a hash set, so each
            // per-package check below is a constant-time lookup.
            var runningPackages = (await GetRunningProcessNamesAsync()).ToHashSet();
            return await Task.Run(() =>
            {
                var packageManager = new PackageManager(_client, _device, true, null, false, null);
                var packages = packageManager.Packages;
                var apps = new ConcurrentDictionary<string, AppItem>();
                foreach (var packageName in packages.Keys)
                {
                    // Every entry is inserted before the parallel tasks start, so each task only
                    // reads the dictionary and fills in fields of its own AppItem.
                    apps[packageName] = new AppItem { PackageName = packageName };
                }
                // One task per package; WaitAll blocks this pool thread until all finish and
                // rethrows any failure as an AggregateException, which the awaited outer task
                // passes to the caller.
                Task.WaitAll(packages.Keys.Select(packageName => Task.Run(() =>
                {
                    var app = apps[packageName];
                    app.Version = packageManager.GetVersionInfo(packageName).VersionName;
                    app.IsRunning = runningPackages.Contains(packageName);
                    app.Label = AppCatalog.GetAppName(packageName);
                })).ToArray());
                // The order of the list comes from the dictionary and is not guaranteed to match
                // the package manager's order.
                return apps.Values.ToList();
            });
        }

        /// <summary>
        /// Does not check IsDeviceOnline itself; its only caller here, GetInstalledPackagesAsync,
        /// has already done so.
        /// </summary>
        private async Task<List<string>> GetRunningProcessNamesAsync()
        {
            var receiver = new ConsoleOutputReceiver { TrimLines = true };
            await _client.ExecuteRemoteCommandAsync(Resources.ahv(), _device, receiver, CancellationToken.None);
            // Keeps results with exactly two entries and applies the same entry-0 and entry-1
            // prefix checks as GetProcessesAsync, minus the Resources.ahl one. Each name is then
            // cut at its first colon, so "com.example.app:remote" becomes "com.example.app" and
            // matches its package name.
            return receiver.ToString().Split(Environment.NewLine.ToCharArray())
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .Select(s => af.ia(s))
                    .ToList()
                    .Where(l => l.Count == 2)
                    .Where(l => l[0].StartsWith(Resources.ahk()))
                    .Where(l => !l[1].StartsWith(Resources.zu()) && !l[1].StartsWith(Resources.yt()))
                    .Select(l => l[1].Split(':').FirstOrDefault())
                    .ToList();
        }

        /// <summary>
        ///     List the files of a directory
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public async Task<List<FileEntry>> GetFilesAsync(string path = "/sdcard/")
        {
            if (!IsDeviceOnline())
                return new List<FileEntry>();
            // Blank paths, or paths that do not start with the Resources.yt prefix, return an
            // empty list without running any command.
            if (string.IsNullOrWhiteSpace(path) || !path.StartsWith(Resources.yt()))
                return new List<FileEntry>();
            // A path that already ends with ConfigPath is left unchanged, so the suffix is never
            // doubled.
            if (!path.EndsWith(AppSettingsDefaults.ConfigPath))
                path += AppSettingsDefaults.ConfigPath;

            var receiver = new ConsoleOutputReceiver { TrimLines = true };
            await _client.ExecuteRemoteCommandAsync(Resources.ahu() + path + Resources.aaq(), _device, receiver, CancellationToken.None);
            // Each output line is passed to af.hz together with the path; null results and entries
            // of type RunStyle.Directory are dropped, so directories are never returned.
            return receiver.ToString().Split(Environment.NewLine.ToCharArray())
                    .Select(line => af.hz(path, line.Trim()))
                    .Where(entry => entry != null && entry.Type != RunStyle.Directory)
                    .ToList();
        }

        private string FormatAdbVersion()
        {
            // Inserts the client's adb version into a Resources format string.
            return string.Format(Resources.abw(), _client.GetAdbVersion());
        }
    }
}
