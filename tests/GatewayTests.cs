/*
 * Each test enables the gateway module or feeds it frames through text lines, then checks what it
 * prints and what the device logs. Frames are Modbus TCP written as hex bytes. Each frame has a
 * header of transaction id, protocol id, length and unit id, followed by the function code and its
 * data. FROM_MODULE$[n] carries a module's request in, and TO_MODULE$[n] carries the reply back to
 * the module at that index.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

// The gateway between the processor stand-in's modules and the device stand-in.
public class GatewayTests
{
    /// <summary>
    /// Function 3 reads holding registers, here 2 of them starting at 0x0201, which is 513. The
    /// length 6 counts the unit id and the five bytes after it.
    /// </summary>
    const string ReadTwoFrom513 = "00 00 00 00 00 06 01 03 02 01 00 02";
    /// <summary>
    /// Function 6 writes one register: value 7 to address 5. A device answers it with the same
    /// frame, so the tests expect it back unchanged.
    /// </summary>
    const string WriteSevenTo5 = "00 00 00 00 00 06 01 06 00 05 00 07";

    [Fact]
    public void EnableLinksToTheDeviceFollowsItAndDisableUnlinks()
    {
        using var bench = new Bench();
        var gateway = bench.StartProcessor();
        gateway.Send("gateway ENABLE 1");
        gateway.Expect("TCP Modbus Status= SOCKET_STATUS_WAITING", "gateway TCP_MODBUS_F = 1", "TCP Modbus Status= SOCKET_STATUS_CONNECTED");
        bench.Device.Dispose();
        gateway.Expect("gateway TCP_MODBUS_F = 0", "TCP Modbus Status= SOCKET_STATUS_BROKEN_REMOTELY");
        // The link was dropped and made again, yet ENABLE_F must have been shown only once,
        // because the same enable carries on through the reconnect.
        Assert.Equal(1, gateway.Count("gateway ENABLE_F = 1"));
        bench.StartDevice();
        gateway.Expect("gateway TCP_MODBUS_F = 1", "TCP Modbus Status= SOCKET_STATUS_CONNECTED");
        gateway.Send("gateway ENABLE 0");
        gateway.Expect("gateway TCP_MODBUS_F = 0", "TCP Modbus Status= SOCKET_STATUS_BROKEN_LOCALLY", "gateway ENABLE_F = 0");
    }

    [Fact]
    public void AnIpWithoutThreeDotsConnectsNothing()
    {
        using var bench = new Bench();
        var gateway = bench.StartProcessor("127.0.0");
        gateway.Send("gateway ENABLE 1");
        // One enable reports the bad address twice, and no socket status follows within a second.
        gateway.Expect("WRONG FORMAT IP ADDRESS! '127.0.0'", "WRONG FORMAT IP ADDRESS! '127.0.0'");
        gateway.ExpectNone("TCP Modbus Status", 1);
        gateway.ExpectNone("gateway ENABLE_F");
    }

    [Fact]
    public void AReadComesBackOnlyToTheModuleThatSentIt()
    {
        using var bench = new Bench("513=0x8001", "514=2");
        var gateway = bench.Linked();
        gateway.Send("gateway FROM_MODULE$[2] " + ReadTwoFrom513);
        // In the reply, length 7 covers the unit id, the function, a byte count of 4 and the two
        // registers 0x8001 and 0x0002 preset at 513 and 514.
        gateway.Expect("gateway TO_MODULE$[2] = 00 00 00 00 00 07 01 03 04 80 01 00 02");
        bench.Device.Expect("read 2 registers from 513");
        Assert.Equal(1, gateway.Count("TO_MODULE$"));
    }

    [Fact]
    public void AReplyForAModuleSetToZeroIsDropped()
    {
        using var bench = new Bench();
        var gateway = bench.Linked();
        // Index 5 is the module the test name calls set to zero. Its read still reaches the
        // device, but the reply goes to no module.
        gateway.Send("gateway FROM_MODULE$[5] " + ReadTwoFrom513);
        bench.Device.Expect("read 2 registers from 513");
        gateway.ExpectNone("TO_MODULE$", 1);
    }

    [Fact]
    public void ReadsAreDroppedForThreeSecondsFromTheLatestWrite()
    {
        using var bench = new Bench();
        var gateway = bench.Linked();
        gateway.Send("gateway FROM_MODULE$[1] " + WriteSevenTo5);
        gateway.Expect("gateway TO_MODULE$[1] = " + WriteSevenTo5);
        // A second write 2 s after the first starts the three-second window again from that write.
        Thread.Sleep(2000);
        gateway.Send("gateway FROM_MODULE$[1] 00 00 00 00 00 06 01 06 00 05 00 08");
        bench.Device.Expect("write register 5 = 8");
        Thread.Sleep(1500);
        gateway.Send("gateway FROM_MODULE$[3] 00 00 00 00 00 06 01 03 00 05 00 01");
        // This read comes 1.5 s after the latest write, so it is dropped even though it is 3.5 s
        // after the first write.
        bench.Device.ExpectNone("read 1 registers from 5", 1);
        Thread.Sleep(1000);
        // Including the one-second ExpectNone, this read comes at least 3.5 s after the latest
        // write, so it goes through and returns 8 from the second write.
        gateway.Send("gateway FROM_MODULE$[3] 00 00 00 00 00 06 01 03 00 05 00 01");
        // The reply has length 5, function 3, a byte count of 2 and the value 0x0008.
        gateway.Expect("gateway TO_MODULE$[3] = 00 00 00 00 00 05 01 03 02 00 08");
    }

    [Fact]
    public void AWriteReplyGoesToTheWriterThoughAReadWasDroppedBeforeIt()
    {
        // The test answers as the device, once the gateway has taken the dropped read.
        using var bench = new Bench();
        var device = new TcpListener(IPAddress.Loopback, 0);
        device.Start();
        // Port 0 lets the system choose a free port, and the processor is pointed at the port the
        // listener got.
        using var gateway = new Run("Processor", bench.Folder, "127.0.0.1", ((IPEndPoint)device.LocalEndpoint).Port);
        gateway.Send("gateway ENABLE 1");
        gateway.Expect("gateway TCP_MODBUS_F = 1");
        using var link = device.AcceptTcpClient();
        // The read from module 3 falls inside the write's three-second window and is dropped. The
        // error for the unknown instance shows that the two lines before it have been taken.
        gateway.Send("gateway FROM_MODULE$[1] " + WriteSevenTo5, "gateway FROM_MODULE$[3] " + ReadTwoFrom513, "nobody POLL 1");
        gateway.Expect("error: unknown instance 'nobody'");
        // Only the 12-byte write frame is read and then echoed back. The reply must go to module
        // 1, not to module 3, whose read came after it.
        var frame = new byte[12];
        link.GetStream().ReadExactly(frame);
        link.GetStream().Write(frame);
        gateway.Expect("gateway TO_MODULE$[1] = " + WriteSevenTo5);
        device.Stop();
    }
}
