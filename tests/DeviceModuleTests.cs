using Xunit;

// The four device modules (ritro, dimmer, shutter, syvidex), each through the gateway to the
// device stand-in, with registers preset: bit 7 of the high byte marks a device present.
public class DeviceModuleTests
{
    // A poll, the lines it shows, then the end of its parse.
    static void Poll(Run processor, string instance, params string[] shown)
    {
        // Sending 1 and then 0 brings POLL back low, so the next Poll's 1 is a change again.
        // DigitalInput.Set raises nothing when the level is already the same.
        processor.Send($"{instance} POLL 1", $"{instance} POLL 0");
        // The shown lines must come before TimeBuff=. An empty list waits only for the parse to
        // end.
        processor.Expect([.. shown, "TimeBuff="]);
    }

    // A press, a moment after what came before it as a user's would be: a reply that has just been
    // shown is still being read and its buffer cleared.
    static void Push(Run processor, string input)
    {
        Thread.Sleep(100);
        processor.Send($"{input} 1", $"{input} 0");
    }

    [Fact]
    public void RitroPollShowsInputAndAlarmOfEachPresentDevice()
    {
        // Bit 0 of the low byte gives INPUT_F and bit 1 gives ALARM_F. 0x8003 at 150 sets both.
        // 0x0003 at 3 lacks bit 15, so neither is shown for it.
        using var bench = new Bench("1=0x8001", "2=0x8002", "3=0x0003", "150=0x8003", "239=0x8001");
        var ritro = bench.Linked();
        Poll(ritro, "ritro", "ritro INPUT_F[1] = 1", "ritro ALARM_F[2] = 1", "ritro INPUT_F[150] = 1", "ritro ALARM_F[150] = 1", "ritro INPUT_F[239] = 1");
        ritro.ExpectNone("ritro INPUT_F[3] =");
        ritro.ExpectNone("ritro ALARM_F[3] =");
        // The 239 registers are read in blocks of at most 100: 1 to 100, 101 to 200, and then the
        // last 39 from 201 to 239.
        bench.Device.Expect("read 100 registers from 1", "read 100 registers from 101", "read 39 registers from 201");
    }

    [Fact]
    public void DimmerPollShowsOnAndLevelOfEachPresentDimmer()
    {
        // Bit 0 of the low byte is on/off and the bits above it are the level. 0x29 is 41, so
        // dimmer 1 is on at level 20. 495 is dimmer 239, and its 0x03 is on at level 1. Dimmer 2's
        // 0x28 is off, so no level is shown for it. 259 lacks the present bit.
        using var bench = new Bench("257=0x8029", "258=0x8028", "259=0x0029", "495=0x8003");
        var dimmer = bench.Linked();
        Poll(dimmer, "dimmer", "dimmer DIM_ON_F[1] = 1", "dimmer LEVELOUT[1] = 20", "dimmer DIM_ON_F[239] = 1", "dimmer LEVELOUT[239] = 1");
        dimmer.ExpectNone("dimmer LEVELOUT[2] =");
        dimmer.ExpectNone("dimmer DIM_ON_F[3] =");
    }

    [Fact]
    public void DimmerOnAndOffWriteTheRegisterAndFollowTheReply()
    {
        using var bench = new Bench("257=0x8029");
        var dimmer = bench.Linked();
        Poll(dimmer, "dimmer", "dimmer LEVELOUT[1] = 20");
        Push(dimmer, "dimmer DIM_OFF[1]");
        // DIM_OFF writes 0 to the dimmer's own register. DIM_ON writes 1, and the level shown
        // returns to the 20 read at the poll.
        bench.Device.Expect("write register 257 = 0");
        dimmer.Expect("dimmer DIM_ON_F[1] = 0", "dimmer LEVELOUT[1] = 0");
        Push(dimmer, "dimmer DIM_ON[1]");
        bench.Device.Expect("write register 257 = 1");
        dimmer.Expect("dimmer DIM_ON_F[1] = 1", "dimmer LEVELOUT[1] = 20");
        Push(dimmer, "dimmer DIM_ON[2]");
        // Only 257 is preset, so the poll never saw dimmer 2 and its press writes nothing within
        // half a second.
        bench.Device.ExpectNone("write register 258", 0.5);
    }

    [Fact]
    public void DimmerLevelIsWrittenShownAndKeptAcrossARestart()
    {
        using var bench = new Bench("257=0x8000", "258=0x8000");
        var dimmer = bench.Linked();
        Poll(dimmer, "dimmer");
        // LEVELIN is analog, so a single value is enough and no release is sent. The register gets
        // twice the level plus the on bit, and 40 comes out as 63, which is 31 times two plus one.
        dimmer.Send("dimmer LEVELIN[1] 40");
        bench.Device.Expect("write register 257 = 63");
        Thread.Sleep(300);
        dimmer.Send("dimmer LEVELIN[1] 0");
        bench.Device.Expect("write register 257 = 0");
        Thread.Sleep(300);
        dimmer.Send("dimmer LEVELIN[1] 20");
        // 20 gives 41, which is 2 × 20 + 1. A level of 0 goes out as plain 0, with no on bit.
        bench.Device.Expect("write register 257 = 41");
        dimmer.Expect("dimmer LEVELOUT[1] = 20");
        // Another dimmer commanded before the level is stored: the level is still kept for its own.
        Push(dimmer, "dimmer DIM_ON[2]");
        // This second lets the module store dimmer 1's level before End stops the processor.
        Thread.Sleep(1000);
        dimmer.End();
        bench.Device.Dispose();

        // 257 comes back as 0x8000, present but off at level 0, so the 20 shown after DIM_ON can
        // only be the level the module kept.
        bench.StartDevice("257=0x8000");
        dimmer = bench.Linked();
        Poll(dimmer, "dimmer");
        Push(dimmer, "dimmer DIM_ON[1]");
        dimmer.Expect("dimmer DIM_ON_F[1] = 1", "dimmer LEVELOUT[1] = 20");
    }

    [Fact]
    public void ShutterPollShowsEachPresentShuttersState()
    {
        // The low byte is the state: 0 at the upper limit, 1 moving up, 2 at the lower limit and 3
        // moving down. 517 lacks the present bit.
        using var bench = new Bench("513=0x8000", "514=0x8001", "515=0x8002", "516=0x8003", "517=0x0001");
        var shutter = bench.Linked();
        Poll(shutter, "shutter", "shutter LIMITUP_F[1] = 1", "shutter SHUTTERUP_F[2] = 1", "shutter LIMITDN_F[3] = 1", "shutter SHUTTERDN_F[4] = 1");
        shutter.ExpectNone("shutter SHUTTERUP_F[5] =");
    }

    [Fact]
    public void ShutterCommandsWriteTheRegisterAndFollowTheReply()
    {
        using var bench = new Bench("513=0x8000");
        var shutter = bench.Linked();
        Poll(shutter, "shutter");
        Push(shutter, "shutter SHUTTERUP[1]");
        // The three commands write 8, 16 and 24, which are the codes 1, 2 and 3 shifted up three
        // bits.
        bench.Device.Expect("write register 513 = 8");
        shutter.Expect("shutter SHUTTERUP_F[1] = 1", "shutter LIMITUP_F[1] = 0");
        Push(shutter, "shutter SHUTTERDN[1]");
        bench.Device.Expect("write register 513 = 16");
        // A down press while the shutter is moving up writes the down code but shows it stopped.
        // Only a second down press shows it moving down.
        shutter.Expect("shutter SHUTTERUP_F[1] = 0", "shutter SHUTTERSTOP_F[1] = 1");
        Push(shutter, "shutter SHUTTERDN[1]");
        shutter.Expect("shutter SHUTTERSTOP_F[1] = 0", "shutter SHUTTERDN_F[1] = 1");
        Push(shutter, "shutter SHUTTERSTOP[1]");
        bench.Device.Expect("write register 513 = 24");
        shutter.Expect("shutter SHUTTERDN_F[1] = 0", "shutter SHUTTERSTOP_F[1] = 1");
    }

    [Fact]
    public void ThermostatPollShowsEachPresentThermostat()
    {
        // Each thermostat takes four registers starting at 1028. 1032 is thermostat 2, which is
        // absent here, and 1148 is thermostat 31, because 1028 + 4 × 30 = 1148.
        using var bench = new Bench("1028=0x80D7", "1029=0x21C8", "1030=0x0045", "1031=0x5120",
            "1032=0x00D7", "1148=0x8214", "1149=0x0005", "1150=0x0007");
        var syvidex = bench.Linked();
        Poll(syvidex, "syvidex", "syvidex TEMP_F[1] = 215", "syvidex SETPOINT_F[1] = 456", "syvidex FAN_F[1] = 2", "syvidex THERM_ON_F[1] = 1",
            "syvidex THERM_LOCK_F[1] = 1", "syvidex HEAT_F[1] = 1", "syvidex WINDOW_F[1] = 1", "syvidex OFFSETSIGN[1] = 1", "syvidex OFFSET_F[1] = 59",
            "syvidex TEMPSIGN[31] = 1", "syvidex TEMP_F[31] = 1516", "syvidex SETPOINT_F[31] = 5", "syvidex COOL_F[31] = 1", "syvidex OFFSET_F[31] = 7");
        syvidex.ExpectNone("syvidex TEMP_F[2] =");
        // One poll reads eight blocks of 120 registers, 960 in all, which is four registers for
        // each of 240 thermostats.
        Assert.Equal(8, bench.Device.Count("read 120 registers"));
    }

    [Fact]
    public void ThermostatCommandsWriteTheirRegisterAndFollowTheReply()
    {
        using var bench = new Bench("1028=0x80D7", "1029=0x00C8");
        var syvidex = bench.Linked();
        // 1031 has no preset value, and the poll shows COOL_F, so a clear heat bit means cooling.
        Poll(syvidex, "syvidex", "syvidex COOL_F[1] = 1");
        (string Input, string Write, string Shown)[] steps =
        {
            ("THERM_ON", "1029 = 8392", "THERM_ON_F[1] = 1"),
            ("THERM_OFF", "1029 = 200", "THERM_ON_F[1] = 0"),
            ("THERM_LOCK", "1031 = 16384", "THERM_LOCK_F[1] = 1"),
            ("HEAT", "1031 = 20480", "HEAT_F[1] = 1"),
            ("COOL", "1031 = 16384", "COOL_F[1] = 1"),
            ("THERM_UNLOCK", "1031 = 0", "THERM_LOCK_F[1] = 0"),
        };
        // The writes show the bits at work. 1029 keeps its setpoint of 200 (0xC8) and gains 8192
        // for on. On 1031, 16384 is the lock and 4096 is heat, so HEAT writes 20480 and COOL goes
        // back to 16384 with the lock still set.
        foreach (var (input, write, shown) in steps)
        {
            Push(syvidex, $"syvidex {input}[1]");
            bench.Device.Expect("write register " + write);
            syvidex.Expect("syvidex " + shown);
        }
    }

    [Fact]
    public void ThermostatSetpointIsShownAtOnceAndWrittenOneSecondAfterTheLastChange()
    {
        // Thermostat 2 is present here, at 1032, with setpoint 200 in 1033, so it can be commanded
        // at the end of the test.
        using var bench = new Bench("1028=0x80D7", "1029=0x20C8", "1032=0x80D7", "1033=0x00C8");
        var syvidex = bench.Linked();
        Poll(syvidex, "syvidex", "syvidex SETPOINT_F[1] = 200");
        // A setpoint for a thermostat no poll has seen holds back no later poll.
        syvidex.Send("syvidex SETPOINT[3] 150");
        Poll(syvidex, "syvidex");
        syvidex.Send("syvidex SETPOINT[1] 180");
        syvidex.Expect("syvidex SETPOINT_F[1] = 180");
        Thread.Sleep(500);
        syvidex.Send("syvidex SETPOINT[1] 190", "syvidex POLL 1", "syvidex POLL 0");
        syvidex.Expect("syvidex SETPOINT_F[1] = 190");
        // The second change came 500 ms after the first, so nothing is written for 0.7 s, and 180
        // is never written.
        bench.Device.ExpectNone("write register", 0.7);
        // 8382 is the on bit 8192, already set in 1029, plus 190.
        bench.Device.Expect("write register 1029 = 8382");
        Assert.Equal(9, bench.Device.Count("read 120 registers"));
        // Another thermostat commanded within the second: the setpoint still goes to its own.
        syvidex.Send("syvidex SETPOINT[1] 180");
        Push(syvidex, "syvidex THERM_ON[2]");
        // Thermostat 2's on goes out at once as 8192 + 200 in 1033. Thermostat 1's pending 180
        // still follows as 8192 + 180 = 8372 in 1029.
        bench.Device.Expect("write register 1033 = 8392", "write register 1029 = 8372");
    }
}
