// Part of the WSA stand-in (see Program.cs): adb's transport, device side, over one TCP connection.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace WsaDevice;

public class Connection
{
    private const uint CNXN = 0x4e584e43, OPEN = 0x4e45504f, OKAY = 0x59414b4f, CLSE = 0x45534c43, WRTE = 0x45545257;
    private const uint Version = 0x01000001, MaxPayload = 256 * 1024;

    private readonly TcpClient _client;
    private readonly NetworkStream _network;
    private readonly Device _device;
    private readonly Dictionary<uint, Channel> _channels = new();
    private uint _nextId = 1;
    private int _maxPayload = 4096;

    /// <summary>One opened service: what waits to be written, and the OKAY each write waits for.</summary>
    private class Channel
    {
        public uint Local, Remote;
        public readonly Queue<byte[]> Outgoing = new();
        public bool AwaitingOkay, Closing;
        public SyncSession Sync;
    }

    public Connection(TcpClient client, Device device)
    {
        _client = client;
        _network = client.GetStream();
        _device = device;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var header = new byte[24];
                // The header's data checksum and magic are not checked here, unlike adbd, which
                // drops a packet whose magic is not the complement of its command.
                _network.ReadExactly(header);
                var data = new byte[BinaryPrimitives.ReadUInt32LittleEndian(header.AsSpan(12))];
                _network.ReadExactly(data);
                Handle(BinaryPrimitives.ReadUInt32LittleEndian(header), BinaryPrimitives.ReadUInt32LittleEndian(header.AsSpan(4)),
                    BinaryPrimitives.ReadUInt32LittleEndian(header.AsSpan(8)), data);
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException)
        {
        }
        finally
        {
            _client.Dispose();
        }
    }

    private void Handle(uint command, uint arg0, uint arg1, byte[] data)
    {
        Channel channel;
        switch (command)
        {
            case CNXN:
                _maxPayload = (int)Math.Min(arg1, MaxPayload);
                Write(CNXN, Version, MaxPayload, Encoding.UTF8.GetBytes(_device.Banner));
                break;
            case OPEN:
                Open(arg0, Encoding.UTF8.GetString(data).TrimEnd('\0'));
                break;
            case OKAY:
                if (_channels.TryGetValue(arg1, out channel))
                {
                    channel.AwaitingOkay = false;
                    Pump(channel);
                }
                break;
            case WRTE:
                if (_channels.TryGetValue(arg1, out channel))
                {
                    Write(OKAY, channel.Local, channel.Remote, Array.Empty<byte>());
                    channel.Sync?.Receive(data);
                }
                break;
            case CLSE:
                _channels.Remove(arg1);
                break;
        }
    }

    private void Open(uint remote, string service)
    {
        var channel = new Channel { Local = _nextId++, Remote = remote };
        if (service.StartsWith("shell:"))
        {
            _channels[channel.Local] = channel;
            Write(OKAY, channel.Local, remote, Array.Empty<byte>());
            // The shell service runs its whole command before anything is written and then closes,
            // and an empty command gives no output; adbd streams a shell's output and, with no
            // command, opens an interactive shell.
            Send(channel, Encoding.UTF8.GetBytes(_device.Shell(service.Substring("shell:".Length))));
            Close(channel);
        }
        else if (service.StartsWith("sync:"))
        {
            channel.Sync = new SyncSession(_device, bytes => Send(channel, bytes), () => Close(channel));
            _channels[channel.Local] = channel;
            Write(OKAY, channel.Local, remote, Array.Empty<byte>());
        }
        else
        {
            Write(CLSE, 0, remote, Array.Empty<byte>());
        }
    }

    private void Send(Channel channel, byte[] bytes)
    {
        for (var offset = 0; offset < bytes.Length; offset += _maxPayload)
            channel.Outgoing.Enqueue(bytes.Skip(offset).Take(_maxPayload).ToArray());
        Pump(channel);
    }

    private void Close(Channel channel)
    {
        channel.Closing = true;
        Pump(channel);
    }

    /// <summary>Writes the next chunk once the last one is acknowledged, and closes when all are.</summary>
    private void Pump(Channel channel)
    {
        if (channel.AwaitingOkay)
            return;
        if (channel.Outgoing.Count > 0)
        {
            channel.AwaitingOkay = true;
            Write(WRTE, channel.Local, channel.Remote, channel.Outgoing.Dequeue());
        }
        else if (channel.Closing && _channels.Remove(channel.Local))
        {
            Write(CLSE, channel.Local, channel.Remote, Array.Empty<byte>());
        }
    }

    private void Write(uint command, uint arg0, uint arg1, byte[] data)
    {
        var header = new byte[24];
        BinaryPrimitives.WriteUInt32LittleEndian(header, command);
        BinaryPrimitives.WriteUInt32LittleEndian(header.AsSpan(4), arg0);
        BinaryPrimitives.WriteUInt32LittleEndian(header.AsSpan(8), arg1);
        BinaryPrimitives.WriteUInt32LittleEndian(header.AsSpan(12), (uint)data.Length);
        BinaryPrimitives.WriteUInt32LittleEndian(header.AsSpan(16), (uint)data.Sum(x => x));
        BinaryPrimitives.WriteUInt32LittleEndian(header.AsSpan(20), command ^ 0xffffffff);
        _network.Write(header);
        _network.Write(data);
    }
}
