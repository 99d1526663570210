// Stand-in for the AdvancedSharpAdbClient package (not served here): see AdbServer.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace AdvancedSharpAdbClient
{
    public enum DeviceState
    {
        Unknown,
        Offline,
        Online,
        Unauthorized,
        Authorizing,
        Connecting
    }

    public class DeviceData
    {
        public string Serial { get; set; } = string.Empty;

        public DeviceState State { get; set; }

        public string Model { get; set; } = string.Empty;
    }

    public interface IShellOutputReceiver
    {
        void AddOutput(string line);

        void Flush();
    }

    /// <summary>Collects a command's lines; they show in ToString once Flush has taken them in.</summary>
    public class ConsoleOutputReceiver : IShellOutputReceiver
    {
        private readonly List<string> _pending = new();
        private readonly System.Text.StringBuilder _output = new();

        public bool TrimLines { get; set; }

        public void AddOutput(string line)
        {
            lock (_pending)
                _pending.Add(line);
        }

        public void Flush()
        {
            lock (_pending)
            {
                foreach (var line in _pending)
                    _output.AppendLine(TrimLines ? line.Trim() : line);
                _pending.Clear();
            }
        }

        public override string ToString() => _output.ToString();
    }

    public class AdvancedAdbClient
    {
        public string Connect(DnsEndPoint endpoint) => Connect($"{endpoint.Host}:{endpoint.Port}");

        /// <summary>Returns what adb says; a refused connection is reported there, not thrown.</summary>
        public string Connect(string host)
        {
            try
            {
                return AdbServer.Run(CancellationToken.None, "connect", host).GetAwaiter().GetResult();
            }
            catch (AdbException e)
            {
                return e.Message;
            }
        }

        /// <summary>The devices of "adb devices -l": serial, state ("device" is online) and model.</summary>
        public IEnumerable<DeviceData> GetDevices()
        {
            var output = AdbServer.Run(CancellationToken.None, "devices", "-l").GetAwaiter().GetResult();
            return output.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Skip(1)
                .Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Where(fields => fields.Length >= 2)
                .Select(fields => new DeviceData
                {
                    Serial = fields[0],
                    State = fields[1] == "device" ? DeviceState.Online
                        : Enum.TryParse<DeviceState>(fields[1], true, out var state) ? state : DeviceState.Unknown,
                    Model = fields.FirstOrDefault(x => x.StartsWith("model:"))?.Substring("model:".Length) ?? string.Empty
                })
                .ToList();
        }

        /// <summary>The last part of adb's version: 41 for 1.0.41.</summary>
        public int GetAdbVersion()
        {
            var output = AdbServer.Run(CancellationToken.None, "version").GetAwaiter().GetResult();
            var version = output.Split('\n')[0].Split(' ').Last().Trim();
            return Version.Parse(version).Build;
        }

        public async Task ExecuteRemoteCommandAsync(string command, DeviceData device, IShellOutputReceiver receiver, CancellationToken cancellationToken)
        {
            await AdbServer.Run(line => receiver?.AddOutput(line), cancellationToken, "-s", device.Serial, "shell", command);
            receiver?.Flush();
        }

        internal string ExecuteRemoteCommand(string command, DeviceData device)
        {
            var receiver = new ConsoleOutputReceiver();
            ExecuteRemoteCommandAsync(command, device, receiver, CancellationToken.None).GetAwaiter().GetResult();
            return receiver.ToString();
        }

        /// <summary>Installs the APK; a file stream is installed from its file, other streams from a copy.</summary>
        public void Install(DeviceData device, Stream apk, params string[] arguments)
        {
            var copy = apk is FileStream ? null : Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".apk");
            try
            {
                if (copy != null)
                    using (var file = File.Create(copy))
                        apk.CopyTo(file);
                var path = copy ?? ((FileStream)apk).Name;
                EnsureSuccess(AdbServer.Run(CancellationToken.None, new[] { "-s", device.Serial, "install" }.Concat(arguments).Append(path).ToArray()).GetAwaiter().GetResult());
            }
            finally
            {
                if (copy != null)
                    File.Delete(copy);
            }
        }

        public void UninstallPackage(DeviceData device, string packageName)
        {
            EnsureSuccess(AdbServer.Run(CancellationToken.None, "-s", device.Serial, "uninstall", packageName).GetAwaiter().GetResult());
        }

        private static void EnsureSuccess(string output)
        {
            if (!output.Contains("Success"))
                throw new AdbException(output.Trim());
        }
    }
}
