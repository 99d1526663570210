// Stand-in for the AdvancedSharpAdbClient package (not served here): every call is handed to the adb
// executable, client and server both, and what it prints is parsed into the package's types.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace AdvancedSharpAdbClient
{
    public class AdbServer
    {
        /// <summary>The adb that every call runs; plain "adb" from PATH until StartServer finds one.</summary>
        internal static string AdbPath { get; private set; } = "adb";

        /// <summary>
        /// Starts the adb server with the executable at path, or with adb from PATH when there is none.
        /// A server that is already running is left as it is, unless restartServerIfNewer asks for a
        /// restart.
        /// </summary>
        public void StartServer(string adbPath, bool restartServerIfNewer)
        {
            AdbPath = File.Exists(adbPath) ? adbPath : "adb";
            if (restartServerIfNewer)
                Run(CancellationToken.None, "kill-server").GetAwaiter().GetResult();
            Run(CancellationToken.None, "start-server").GetAwaiter().GetResult();
        }

        internal static async Task<string> Run(CancellationToken cancellationToken, params string[] arguments)
        {
            return await Run(null, cancellationToken, arguments);
        }

        /// <summary>
        /// Runs adb with the arguments, hands each printed line to onLine, and returns all it printed.
        /// A non-zero exit throws with what adb wrote.
        /// </summary>
        internal static async Task<string> Run(Action<string> onLine, CancellationToken cancellationToken, params string[] arguments)
        {
            var info = new ProcessStartInfo(AdbPath)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (var argument in arguments)
                info.ArgumentList.Add(argument);
            using var process = Process.Start(info)!;
            var error = process.StandardError.ReadToEndAsync(CancellationToken.None);
            var output = new StringWriter();
            try
            {
                string line;
                while ((line = await process.StandardOutput.ReadLineAsync(cancellationToken)) != null)
                {
                    output.WriteLine(line);
                    onLine?.Invoke(line);
                }
                await process.WaitForExitAsync(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                process.Kill(true);
                throw;
            }
            if (process.ExitCode != 0)
                throw new AdbException(((await error).Trim() + Environment.NewLine + output.ToString().Trim()).Trim());
            return output.ToString();
        }
    }

    public class AdbException : Exception
    {
        public AdbException(string message) : base(message)
        {
        }
    }
}
