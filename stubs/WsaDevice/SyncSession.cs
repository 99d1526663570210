// Part of the WSA stand-in (see Program.cs): adb's file sync service (STAT, LIST, RECV, SEND with
// DATA and DONE, QUIT) on the device's storage folder.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace WsaDevice;

public class SyncSession
{
    private readonly Device _device;
    private readonly Action<byte[]> _send;
    private readonly Action _close;
    private readonly List<byte> _buffer = new();
    private FileStream _receiving;

    public SyncSession(Device device, Action<byte[]> send, Action close)
    {
        _device = device;
        _send = send;
        _close = close;
    }

    /// <summary>Takes in what the host wrote and answers every request that is complete.</summary>
    public void Receive(byte[] data)
    {
        _buffer.AddRange(data);
        while (_buffer.Count >= 8)
        {
            var id = Encoding.ASCII.GetString(_buffer.GetRange(0, 4).ToArray());
            var length = BinaryPrimitives.ReadUInt32LittleEndian(_buffer.GetRange(4, 4).ToArray());
            // DONE carries the file's time where the others carry their length.
            var total = id == "DONE" ? 8 : 8 + (int)length;
            if (_buffer.Count < total)
                return;
            var payload = _buffer.GetRange(8, total - 8).ToArray();
            _buffer.RemoveRange(0, total);
            Handle(id, length, payload);
        }
    }

    private void Handle(string id, uint length, byte[] payload)
    {
        var text = Encoding.UTF8.GetString(payload);
        switch (id)
        {
            case "STAT":
                var info = _device.Info(text);
                _send(Message("STAT", Mode(info), (uint)((info as FileInfo)?.Length ?? 0), Time(info)));
                break;
            case "LIST":
                if (_device.Info(text) is DirectoryInfo directory)
                    foreach (var entry in directory.EnumerateFileSystemInfos())
                    {
                        var name = Encoding.UTF8.GetBytes(entry.Name);
                        _send(Message("DENT", Mode(entry), (uint)((entry as FileInfo)?.Length ?? 0), Time(entry), (uint)name.Length).Concat(name).ToArray());
                    }
                _send(Message("DONE", 0, 0, 0, 0));
                break;
            case "RECV":
                if (_device.Info(text) is FileInfo file)
                {
                    var bytes = File.ReadAllBytes(file.FullName);
                    for (var offset = 0; offset < bytes.Length; offset += 64 * 1024)
                    {
                        var chunk = bytes.Skip(offset).Take(64 * 1024).ToArray();
                        _send(Message("DATA", (uint)chunk.Length).Concat(chunk).ToArray());
                    }
                    _send(Message("DONE", 0));
                }
                else
                {
                    Fail($"{text}: No such file or directory");
                }
                break;
            case "SEND":
                // "path,mode": the mode is left to the storage folder.
                var path = _device.Local(text.Substring(0, text.LastIndexOf(',')));
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                _receiving = File.Create(path);
                break;
            case "DATA":
                _receiving?.Write(payload);
                break;
            case "DONE":
                if (_receiving != null)
                {
                    _receiving.Dispose();
                    File.SetLastWriteTimeUtc(_receiving.Name, DateTimeOffset.FromUnixTimeSeconds(length).UtcDateTime);
                    _receiving = null;
                }
                _send(Message("OKAY", 0));
                break;
            case "QUIT":
                _close();
                break;
            default:
                Fail("unknown sync request " + id);
                break;
        }
    }

    private void Fail(string reason)
    {
        var bytes = Encoding.UTF8.GetBytes(reason);
        _send(Message("FAIL", (uint)bytes.Length).Concat(bytes).ToArray());
    }

    private static uint Mode(FileSystemInfo info) => info switch
    {
        DirectoryInfo => 0x4000 | 0x1f9, // directory, rwxrwx--x
        FileInfo => 0x8000 | 0x1b0,      // regular file, rw-rw----
        _ => 0
    };

    private static uint Time(FileSystemInfo info) => info == null ? 0 : (uint)new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeSeconds();

    private static byte[] Message(string id, params uint[] values)
    {
        var message = new byte[4 + 4 * values.Length];
        Encoding.ASCII.GetBytes(id, message);
        for (var i = 0; i < values.Length; i++)
            BinaryPrimitives.WriteUInt32LittleEndian(message.AsSpan(4 + 4 * i), values[i]);
        return message;
    }
}
