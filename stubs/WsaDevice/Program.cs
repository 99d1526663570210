// Stand-in for the Windows Subsystem for Android (WSA), which these machines do not have: a device
// that adb connects to over TCP, speaking adb's device side (CNXN, OPEN, OKAY, WRTE, CLSE; no AUTH)
// with the "shell:" and "sync:" services. Its storage is a real folder, its packages a table that
// pm install and pm uninstall change, its processes the running packages and a few system ones.
// An installed APK is not parsed: its file's name (without .apk) is taken as its package name.
//
// Usage: WsaDevice [--port 58526] [--storage <folder>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace WsaDevice;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var port = 58526;
        var storage = Path.Combine(Path.GetTempPath(), "wsa-storage");
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port")
                port = int.Parse(args[i + 1]);
            else if (args[i] == "--storage")
                storage = args[i + 1];
        }

        var device = new Device(storage);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"WSA stand-in on 127.0.0.1:{port}, storage {storage}");
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => new Connection(client, device).Run());
        }
    }
}
