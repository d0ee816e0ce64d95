using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One of the solution's programs, started as a user would start it, its output read line by line.
sealed class Run : IDisposable
{
    readonly Process process;
    readonly List<string> lines = new();
    int seen;

    public Run(string program, string folder, params object[] args)
    {
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
        foreach (var arg in args)
            start.ArgumentList.Add(arg.ToString());
        process = Process.Start(start);
        process.OutputDataReceived += (_, e) =>
        {
            if (e.Data != null)
                lock (lines)
                {
                    lines.Add(e.Data);
                    Monitor.PulseAll(lines);
                }
        };
        process.BeginOutputReadLine();
    }

    public void Send(params string[] commands)
    {
        foreach (var command in commands)
            process.StandardInput.WriteLine(command);
    }

    // Waits for a line holding each text, in this order, after the line last expected.
    public void Expect(params string[] texts)
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        lock (lines)
            foreach (var text in texts)
                while (true)
                {
                    var found = lines.FindIndex(seen, line => line.Contains(text));
                    if (found >= 0)
                    {
                        seen = found + 1;
                        break;
                    }
                    if (until < DateTime.UtcNow)
                        throw new XunitException($"no line `{text}` after line {seen} of:\n{string.Join("\n", lines)}");
                    Monitor.Wait(lines, 100);
                }
    }

    // After the time given, no line printed so far holds the text.
    public void ExpectNone(string text, double seconds = 0)
    {
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        lock (lines)
            Assert.DoesNotContain(lines, line => line.Contains(text));
    }

    public int Count(string text)
    {
        lock (lines)
            return lines.Count(line => line.Contains(text));
    }

    // End of input ends the program.
    public void End()
    {
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(10000));
    }

    public void Dispose()
    {
        if (!process.HasExited)
            process.Kill();
        process.WaitForExit();
    }
}

// The device stand-in on a free loopback port and the processor stand-in pointed at it, in a
// folder of their own.
sealed class Bench : IDisposable
{
    public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
    public readonly int Port;
    public Run Device, Processor;

    public Bench(params string[] registers)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        StartDevice(registers);
    }

    public void StartDevice(params string[] registers)
    {
        Device = new Run("ModbusDevice", Folder, [Port, .. registers]);
        Device.Expect("listening on 127.0.0.1:" + Port);
    }

    public Run StartProcessor(string ip = "127.0.0.1") => Processor = new Run("Processor", Folder, ip, Port);

    // A processor whose gateway is enabled and linked to the device.
    public Run Linked()
    {
        StartProcessor().Send("gateway ENABLE 1");
        Processor.Expect("gateway TCP_MODBUS_F = 1");
        return Processor;
    }

    public void Dispose()
    {
        Processor?.Dispose();
        Device.Dispose();
        Directory.Delete(Folder, true);
    }
}
