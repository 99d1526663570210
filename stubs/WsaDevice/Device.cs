// Part of the WSA stand-in (see Program.cs): the device's state (storage folder, package table,
// running packages) and the shell commands that read and change it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace WsaDevice;

public class Device
{
    private const string Model = "Subsystem_for_Android(TM)";
    private const string KernelVersion = "5.15.104-windows-subsystem-for-android";
    private const long MemoryKb = 8 * 1024 * 1024;

    private readonly string _root;
    private readonly Dictionary<string, Package> _packages = new();
    private readonly Dictionary<string, DateTime> _running = new();
    private readonly Dictionary<string, string> _properties = new()
    {
        ["ro.build.version.release"] = "13",
        ["ro.build.version.sdk"] = "33",
        ["ro.product.model"] = Model,
        ["ro.product.name"] = "windows_x86_64",
        ["ro.product.device"] = "windows_x86_64"
    };

    /// <summary>System processes, which the program's process filters must drop.</summary>
    private static readonly (string User, string Name)[] SystemProcesses =
    {
        ("root", "/system/bin/init"),
        ("system", "system_server"),
        ("u0_a30", "com.android.systemui"),
        ("u0_a31", "android.process.media")
    };

    private record Package(string Name, string ApkPath, string User, bool ThirdParty, string VersionName, int VersionCode);

    public Device(string root)
    {
        _root = Path.GetFullPath(root);
        foreach (var folder in new[] { "sdcard/Download", "data/local/tmp", "data/app" })
            Directory.CreateDirectory(Path.Combine(_root, folder));
        Add(new Package("com.android.settings", "/system/priv-app/Settings/Settings.apk", "system", false, "13", 33));
        Add(new Package("com.android.documentsui", "/system/priv-app/DocumentsUI/DocumentsUI.apk", "u0_a32", false, "13", 33));
        Add(new Package("com.example.notes", "/data/app/com.example.notes/base.apk", "u0_a100", true, "2.1", 21));
    }

    /// <summary>
    /// The banner names only the ro.product properties and has no features= list, which a real
    /// device's banner carries, so the host sees a device with no optional features.
    /// </summary>
    public string Banner => "device::" + string.Concat(_properties.Where(x => x.Key.StartsWith("ro.product.")).Select(x => $"{x.Key}={x.Value};"));

    /// <summary>The storage folder's path for a device path.</summary>
    public string Local(string path) => Path.Combine(_root, path.TrimStart('/'));

    public FileSystemInfo Info(string path)
    {
        var local = Local(path);
        return Directory.Exists(local) ? new DirectoryInfo(local) : File.Exists(local) ? new FileInfo(local) : null;
    }

    /// <summary>Runs a command line: commands joined by ";" or "&&", words quoted with ' or ".</summary>
    public string Shell(string commandLine)
    {
        var output = new StringBuilder();
        lock (this)
            foreach (var command in Parse(commandLine).Where(x => x.Count > 0))
                output.Append(Run(command));
        return output.ToString();
    }

    private static List<List<string>> Parse(string line)
    {
        var commands = new List<List<string>> { new() };
        var word = new StringBuilder();
        var inWord = false;
        char quote = '\0';
        for (var i = 0; i <= line.Length; i++)
        {
            var c = i < line.Length ? line[i] : ' ';
            if (quote != '\0')
            {
                if (c == quote) quote = '\0';
                else word.Append(c);
            }
            else if (c == '\'' || c == '"')
            {
                quote = c;
                inWord = true;
            }
            else if (char.IsWhiteSpace(c) || c == ';' || c == '&')
            {
                if (inWord) commands[^1].Add(word.ToString());
                word.Clear();
                inWord = false;
                // Both ";" and "&&" just start the next command, so every command runs whatever
                // the one before returned, unlike sh, where "&&" skips the rest after a failure; a
                // lone "&" ends the word without starting a new command.
                if (c == ';' || c == '&' && i + 1 < line.Length && line[i + 1] == '&')
                {
                    commands.Add(new List<string>());
                    if (c == '&') i++;
                }
            }
            else
            {
                word.Append(c);
                inWord = true;
            }
        }
        return commands;
    }

    private string Run(List<string> argv)
    {
        var args = argv.Skip(1).ToList();
        switch (argv[0])
        {
            case "getprop":
                return args.Count > 0
                    ? _properties.GetValueOrDefault(args[0], string.Empty) + "\n"
                    : string.Concat(_properties.Select(x => $"[{x.Key}]: [{x.Value}]\n"));
            case "uname":
                return (args.Contains("-r") ? KernelVersion : "Linux") + "\n";
            case "cat":
                return string.Concat(args.Select(Cat));
            case "ps":
                return Ps(args);
            case "ls":
                // Flags are dropped and every path is listed in the "ls -la" form, with . and ..
                // for a directory, whatever flags were given.
                return string.Concat(args.Where(x => !x.StartsWith("-")).DefaultIfEmpty("/").Select(List));
            case "rm":
                // A directory is deleted with all it holds whether or not -r is given, where
                // toybox rm refuses a directory without it.
                foreach (var info in args.Where(x => !x.StartsWith("-")).Select(Info).Where(x => x != null))
                    if (info is DirectoryInfo directory) directory.Delete(true);
                    else info.Delete();
                return string.Empty;
            case "am" when args.Count == 2 && args[0] == "force-stop":
                _running.Remove(args[1]);
                return string.Empty;
            case "am" when args.FirstOrDefault() == "start":
                var data = args.SkipWhile(x => x != "-d").Skip(1).FirstOrDefault() ?? string.Empty;
                var handler = _packages.Keys.FirstOrDefault(x => x.Split('.').Last() == data.Split(':')[0]);
                if (handler == null)
                    return $"Error: Activity not started, unable to resolve Intent {{ dat={data} }}\n";
                _running.TryAdd(handler, DateTime.UtcNow);
                return $"Starting: Intent {{ dat={data} }}\n";
            case "monkey":
                var launched = args.SkipWhile(x => x != "-p").Skip(1).FirstOrDefault();
                if (launched == null || !_packages.ContainsKey(launched))
                    return "** No activities found to run, monkey aborted.\n";
                _running.TryAdd(launched, DateTime.UtcNow);
                return "Events injected: 1\n";
            // Reboot only forgets the running packages and the connection stays up, where a real
            // device drops it and restarts.
            case "reboot":
                _running.Clear();
                return string.Empty;
            case "pm":
                return Pm(args);
            case "dumpsys" when args.Count == 2 && args[0] == "package":
                return _packages.TryGetValue(args[1], out var package)
                    ? $"Packages:\n  Package [{package.Name}]:\n    userId={package.User}\n    versionCode={package.VersionCode} minSdk=30 targetSdk=33\n    versionName={package.VersionName}\n"
                    : $"Unable to find package: {args[1]}\n";
            default:
                return $"/system/bin/sh: {argv[0]}: inaccessible or not found\n";
        }
    }

    private string Cat(string path)
    {
        if (path == "/proc/meminfo")
        {
            var used = _running.Keys.Sum(Rss);
            return $"MemTotal:       {MemoryKb} kB\nMemFree:        {MemoryKb - used} kB\n";
        }
        return Info(path) is FileInfo file ? File.ReadAllText(file.FullName) : $"cat: {path}: No such file or directory\n";
    }

    /// <summary>"ps -A -o FIELDS" with USER, PID, NAME, %CPU and RSS; a running app's share of CPU falls as it keeps running.</summary>
    private string Ps(List<string> args)
    {
        var fields = args.SkipWhile(x => x != "-o").Skip(1).FirstOrDefault()?.Split(',') ?? new[] { "USER", "PID", "NAME" };
        var rows = SystemProcesses.Select(x => (x.User, x.Name, Cpu: 0.0, Rss: 20000L))
            .Concat(_running.Select(x => (_packages[x.Key].User, Name: x.Key, Cpu: Math.Round(100 / (2 + (DateTime.UtcNow - x.Value).TotalSeconds), 1), Rss: Rss(x.Key))))
            .Select((x, i) => fields.Select(field => field switch
            {
                "USER" => x.User,
                "PID" => (100 + i).ToString(),
                "NAME" => x.Name,
                "%CPU" => x.Cpu.ToString("0.0", CultureInfo.InvariantCulture),
                "RSS" => x.Rss.ToString(),
                _ => "?"
            }));
        return string.Concat(new[] { fields.AsEnumerable() }.Concat(rows).Select(row => string.Join(' ', row.Select(x => x.PadRight(12))).TrimEnd() + "\n"));
    }

    /// <summary>Resident memory in kB: a base plus the size of the app's APK.</summary>
    private long Rss(string packageName)
    {
        return 40000 + ((Info(_packages[packageName].ApkPath) as FileInfo)?.Length ?? 0) / 1024;
    }

    /// <summary>"ls -la": a directory with . and .., or the one line of a file.</summary>
    private string List(string path)
    {
        var info = Info(path);
        if (info is FileInfo)
            return Line(info, path);
        if (info is not DirectoryInfo directory)
            return $"ls: {path}: No such file or directory\n";
        var entries = directory.EnumerateFileSystemInfos().OrderBy(x => x.Name, StringComparer.Ordinal).ToList();
        return $"total {entries.Count + 2}\n" + Line(directory, ".") + Line(directory.Parent ?? directory, "..") +
               string.Concat(entries.Select(x => Line(x, x.Name)));
    }

    private static string Line(FileSystemInfo info, string name)
    {
        var (mode, size) = info is FileInfo file ? ("-rw-rw----", file.Length) : ("drwxrwx--x", 4096L);
        return $"{mode} 1 root sdcard_rw {size,8} {info.LastWriteTime:yyyy-MM-dd HH:mm} {name}\n";
    }

    private string Pm(List<string> args)
    {
        switch (args.FirstOrDefault())
        {
            case "list" when args.Count > 1 && args[1] == "packages":
                return string.Concat(_packages.Values.Where(x => x.ThirdParty || !args.Contains("-3"))
                    .Select(x => "package:" + (args.Contains("-f") ? x.ApkPath + "=" : string.Empty) + x.Name + "\n"));
            case "install":
                var apk = Info(args.Last()) as FileInfo;
                if (apk == null)
                    return "Failure [INSTALL_FAILED_INVALID_URI]\n";
                var name = Path.GetFileNameWithoutExtension(apk.Name);
                var apkPath = $"/data/app/{name}/base.apk";
                Directory.CreateDirectory(Path.GetDirectoryName(Local(apkPath))!);
                apk.CopyTo(Local(apkPath), true);
                _running.Remove(name);
                Add(new Package(name, apkPath, "u0_a" + (100 + _packages.Count), true, "1.0", 1));
                return "Success\n";
            case "uninstall" when args.Count > 1:
                if (!_packages.TryGetValue(args.Last(), out var package) || !package.ThirdParty)
                    return "Failure [DELETE_FAILED_INTERNAL_ERROR]\n";
                _packages.Remove(package.Name);
                _running.Remove(package.Name);
                if (Info(package.ApkPath) is FileInfo installed)
                    installed.Directory!.Delete(true);
                return "Success\n";
            default:
                return "Unknown command\n";
        }
    }

    private void Add(Package package) => _packages[package.Name] = package;
}
