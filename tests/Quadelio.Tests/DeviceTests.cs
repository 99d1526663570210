using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AdbControl;
using Xunit;

namespace Quadelio.Tests;

/// <summary>
/// Each job of the program through AdbDeviceManager, against the WSA stand-in.
/// </summary>
[Collection("device")]
public class DeviceTests
{
    private readonly DeviceFixture _fixture;

    public DeviceTests(DeviceFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>
    /// Every caller gets a new manager and requires the connect output to name
    /// AppSettingsDefaults.HostName, so a failed connection stops the test here rather than at a
    /// later, less clear assertion.
    /// </summary>
    private static async Task<AdbDeviceManager> ConnectedAsync()
    {
        var manager = new AdbDeviceManager();
        Assert.Contains(AppSettingsDefaults.HostName, await manager.ConnectAsync());
        return manager;
    }

    [Fact]
    public async Task HomeShowsAdbVersionModelAndDeviceInfo()
    {
        var manager = await ConnectedAsync();
        Assert.Contains(AppSettingsDefaults.HostName, await new AdbDeviceManager().ConnectAsync("127.0.0.1:58526"));
        Assert.Matches(@"^Android Debug Bridge 1\.0\.\d+$", await manager.GetAdbVersionTextAsync());

        var info = await manager.GetDeviceInfoAsync();
        Assert.Equal(("13", "5.15.104-windows-subsystem-for-android", 8192L), (info.AndroidVersion, info.KernelVersion, info.TotalMemoryMb));

        // Connect by ID: an app link opens its app on the device (AppCatalog.LaunchAppAsync's adb step).
        await InstallAsync(manager, "com.test.linked");
        await manager.OpenUrlAsync("linked://home");
        Assert.True((await manager.GetInstalledPackagesAsync()).Single(x => x.PackageName == "com.test.linked").IsRunning);
        // Stops the app again so no other test finds it still running.
        await manager.ExecuteShellAsync("com.test.linked");
    }

    [Fact]
    public async Task AppsAreListedStoppedLaunchedAndUninstalled()
    {
        var manager = await ConnectedAsync();
        var app = Assert.Single(await manager.GetInstalledPackagesAsync(), x => x.PackageName == "com.example.notes");
        Assert.Equal(("2.1", false), (app.Version, app.IsRunning));

        await manager.RunShellSuffixAsync("com.example.notes");
        Assert.True((await manager.GetInstalledPackagesAsync()).Single(x => x.PackageName == "com.example.notes").IsRunning);
        await manager.ExecuteShellAsync("com.example.notes");
        Assert.False((await manager.GetInstalledPackagesAsync()).Single(x => x.PackageName == "com.example.notes").IsRunning);

        // Uninstalling removes the seeded package for the rest of the fixture's life, so no other
        // test may rely on com.example.notes.
        await manager.RunShellArgumentAsync("com.example.notes");
        Assert.DoesNotContain(await manager.GetInstalledPackagesAsync(), x => x.PackageName == "com.example.notes");
    }

    [Fact]
    public async Task ProcessesKeepOnlyAppsWithTheirCpu()
    {
        var manager = await ConnectedAsync();
        await InstallAsync(manager, "com.test.busy");
        await manager.RunShellSuffixAsync("com.test.busy");

        var process = Assert.Single(await manager.GetProcessesAsync());
        Assert.Equal("com.test.busy", process.ProcessName);
        Assert.InRange(process.CpuTimePercentage, 0.1, 50);
        await manager.ExecuteShellAsync("com.test.busy");
    }

    [Fact]
    public async Task FilesAreListedPushedAndPulled()
    {
        var manager = await ConnectedAsync();
        var local = Path.GetTempFileName();
        // 300 KiB is more than one 64 KiB sync DATA chunk, so the push and pull cross chunk
        // boundaries; it gives a SizeInKb of 307200 / 1024 = 300.
        var bytes = new byte[300 * 1024];
        // A fixed seed makes the bytes the same on every run.
        new Random(7).NextBytes(bytes);
        await File.WriteAllBytesAsync(local, bytes);

        // The space in the name checks that the path reaches the device as one word.
        await manager.PushFileAsync(local, "/sdcard/Download/data file.bin");
        var entries = await manager.GetFilesAsync("/sdcard/Download");
        var entry = Assert.Single(entries, x => x.Filename == "data file.bin");
        Assert.Equal((RunStyle.File, 300L, "/sdcard/Download/"), (entry.Type, entry.SizeInKb, entry.ParentPath));
        Assert.Contains(await manager.GetFilesAsync(), x => x.Filename == "Download" && x.Type == RunStyle.Dir);
        Assert.DoesNotContain(await manager.GetFilesAsync(), x => x.Filename is "." or "..");

        // A longer file already at the target is replaced, not overwritten in part.
        await File.WriteAllBytesAsync(local + ".pulled", new byte[400 * 1024]);
        await manager.PullFileAsync("/sdcard/Download/data file.bin", local + ".pulled");
        Assert.Equal(bytes, await File.ReadAllBytesAsync(local + ".pulled"));
    }

    [Fact]
    public async Task InstalledApkIsListed()
    {
        var manager = await ConnectedAsync();
        await InstallAsync(manager, "com.test.installed");
        Assert.Contains(await manager.GetInstalledPackagesAsync(), x => x.PackageName == "com.test.installed" && x.Version == "1.0");
    }

    [Fact]
    public async Task RefreshLeavesNoAppRunning()
    {
        var manager = await ConnectedAsync();
        await InstallAsync(manager, "com.test.rebooted");
        await manager.RunShellSuffixAsync("com.test.rebooted");
        await manager.RebootDeviceAsync();
        Assert.DoesNotContain(await manager.GetInstalledPackagesAsync(), x => x.IsRunning);
    }

    [Fact]
    public async Task WithoutDeviceListsAreEmptyAndInfoThrows()
    {
        // This manager never connected, so each call runs with no device.
        var manager = new AdbDeviceManager();
        Assert.Empty(await manager.GetInstalledPackagesAsync());
        Assert.Empty(await manager.GetProcessesAsync());
        Assert.Empty(await manager.GetFilesAsync());
        Assert.False(await manager.InstallApkAsync("missing.apk"));
        // ThrowsAsync demands exactly Exception, not a subclass of it.
        await Assert.ThrowsAsync<Exception>(manager.GetDeviceInfoAsync);

        // A path without a leading slash must list nothing even on a connected device.
        Assert.Empty(await (await ConnectedAsync()).GetFilesAsync("sdcard/"));
    }

    private async Task InstallAsync(AdbDeviceManager manager, string packageName)
    {
        var apk = Path.Combine(_fixture.Storage, packageName + ".apk");
        await File.WriteAllTextAsync(apk, packageName);
        Assert.True(await manager.InstallApkAsync(apk));
    }
}
