using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Quadelio.Tests;

/// <summary>
/// Starts the WSA stand-in on its default endpoint with a fresh storage folder, and an adb server of
/// the tests' own (port 5139) through the first AdbDeviceManager; stops both afterwards.
/// </summary>
public sealed class DeviceFixture : IDisposable
{
    private readonly Process _device;

    public DeviceFixture()
    {
        Environment.SetEnvironmentVariable("ANDROID_ADB_SERVER_PORT", "5139");
        Storage = Directory.CreateTempSubdirectory("wsa-").FullName;
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "WsaDevice.dll"));
        start.ArgumentList.Add("--storage");
        start.ArgumentList.Add(Storage);
        _device = Process.Start(start)!;
        // The stand-in prints its first line once it listens.
        _device.StandardOutput.ReadLine();
    }

    public string Storage { get; }

    public void Dispose()
    {
        Process.Start("adb", "kill-server")!.WaitForExit();
        _device.Kill();
        Directory.Delete(Storage, true);
    }
}

[CollectionDefinition("device")]
public class DeviceCollection : ICollectionFixture<DeviceFixture>
{
}
