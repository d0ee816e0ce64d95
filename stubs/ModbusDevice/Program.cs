// Stand-in for the Modbus TCP device behind the gateway module: a bank of 65536 holding registers
// that answers function 3 (read holding registers) and function 6 (write single register) on
// 127.0.0.1 at the port given first; further arguments ADDRESS=VALUE (decimal or 0x hex) preset
// registers, every other register is 0. It prints a line for each request it answers.
using System.Globalization;
using System.Net;
using System.Net.Sockets;

if (args.Length == 0 || !ushort.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("usage: ModbusDevice <port> [ADDRESS=VALUE ...]");
    return 1;
}
var registers = new ushort[65536];
foreach (var preset in args.Skip(1))
{
    var parts = preset.Split('=');
    registers[Number(parts[0])] = Number(parts[1]);
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"listening on 127.0.0.1:{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() => Serve(client));
}

// Requests one after another on one connection: the 7-byte header (transaction id, protocol id,
// length, unit id), then length - 1 bytes of function code and data.
void Serve(TcpClient client)
{
    using var stream = client.GetStream();
    var header = new byte[7];
    try
    {
        while (true)
        {
            stream.ReadExactly(header);
            var pdu = new byte[Math.Max(0, (header[4] << 8 | header[5]) - 1)];
            stream.ReadExactly(pdu);
            if (pdu.Length < 5)
                continue;
            int address = pdu[1] << 8 | pdu[2], value = pdu[3] << 8 | pdu[4];
            byte[] reply;
            lock (registers)
            {
                if (pdu[0] == 3)
                {
                    reply = new byte[9 + 2 * value];
                    reply[8] = (byte)(2 * value);
                    for (int i = 0; i < value; i++)
                    {
                        reply[9 + 2 * i] = (byte)(registers[(address + i) & 0xFFFF] >> 8);
                        reply[10 + 2 * i] = (byte)registers[(address + i) & 0xFFFF];
                    }
                    Console.WriteLine($"read {value} registers from {address}");
                }
                else if (pdu[0] == 6)
                {
                    registers[address] = (ushort)value;
                    reply = new byte[12];
                    pdu.CopyTo(reply, 7);
                    Console.WriteLine($"write register {address} = {value}");
                }
                else
                    continue;
            }
            Array.Copy(header, reply, 7);
            reply[4] = (byte)((reply.Length - 6) >> 8);
            reply[5] = (byte)(reply.Length - 6);
            reply[7] = pdu[0];
            stream.Write(reply);
        }
    }
    catch (Exception e) when (e is IOException or EndOfStreamException) {}
}

static ushort Number(string text) => text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
    ? ushort.Parse(text[2..], NumberStyles.HexNumber) : ushort.Parse(text);
