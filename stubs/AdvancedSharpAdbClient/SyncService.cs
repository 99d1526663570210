// Stand-in for the AdvancedSharpAdbClient package (not served here): see AdbServer.cs.
using System;
using System.IO;
using System.Threading;

namespace AdvancedSharpAdbClient
{
    /// <summary>File transfer through "adb pull" and "adb push", by way of a local temporary file.</summary>
    public class SyncService : IDisposable
    {
        private readonly DeviceData _device;
        private readonly string _temporaryFile = Path.GetTempFileName();

        public SyncService(AdvancedAdbClient client, DeviceData device)
        {
            _device = device;
        }

        public void Pull(string remotePath, Stream stream, IProgress<int> progress, CancellationToken cancellationToken)
        {
            AdbServer.Run(cancellationToken, "-s", _device.Serial, "pull", remotePath, _temporaryFile).GetAwaiter().GetResult();
            using (var file = File.OpenRead(_temporaryFile))
                file.CopyTo(stream);
            progress?.Report(100);
        }

        public void Push(Stream stream, string remotePath, int permissions, DateTimeOffset timestamp, IProgress<int> progress, CancellationToken cancellationToken)
        {
            using (var file = File.Create(_temporaryFile))
                stream.CopyTo(file);
            File.SetLastWriteTimeUtc(_temporaryFile, timestamp.UtcDateTime);
            AdbServer.Run(cancellationToken, "-s", _device.Serial, "push", _temporaryFile, remotePath).GetAwaiter().GetResult();
            progress?.Report(100);
        }

        public void Dispose()
        {
            File.Delete(_temporaryFile);
        }
    }
}
