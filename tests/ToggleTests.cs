using Xunit;

// The multi-toggle memory, as the processor stand-in starts it with DINPUT[1] to [8] connected.
public class ToggleTests
{
    [Fact]
    public void PushFlipsTheStoredStateAndOnlyTheReleaseShowsIt()
    {
        using var bench = new Bench();
        var toggle = bench.StartProcessor();
        toggle.Expect("ID: (toggle) NumInputs= 8");
        toggle.Send("toggle DINPUT[3] 1");
        toggle.ExpectNone("toggle DOUTPUT[3]", 0.5);
        toggle.Send("toggle DINPUT[3] 0");
        toggle.Expect("toggle DOUTPUT[3] = 1");
        toggle.Send("toggle DINPUT[3] 1", "toggle DINPUT[3] 0");
        toggle.Expect("toggle DOUTPUT[3] = 0");
    }

    [Fact]
    public void InitializeClearsOneToNumInputsWithBusyHighAndLeavesHigherOnes()
    {
        using var bench = new Bench();
        var toggle = bench.StartProcessor();
        // DINPUT[9] is above NumInputs of 8, but it still toggles its output.
        toggle.Send("toggle DINPUT[2] 1", "toggle DINPUT[2] 0", "toggle DINPUT[9] 1", "toggle DINPUT[9] 0");
        toggle.Expect("toggle DOUTPUT[2] = 1", "toggle DOUTPUT[9] = 1");
        toggle.Send("toggle INITIALIZE 1");
        toggle.Expect("toggle BUSY = 1", "toggle DOUTPUT[2] = 0", "toggle BUSY = 0");
        // INITIALIZE clears only inputs 1 to 8, so DOUTPUT[9] stays 1. Of the cleared outputs,
        // only those that were 1 print a change.
        toggle.ExpectNone("toggle DOUTPUT[9] = 0");
    }

    [Fact]
    public void StoredStatesComeBackOntoTheOutputsAfterARestart()
    {
        using var bench = new Bench();
        var toggle = bench.StartProcessor();
        toggle.Send("toggle DINPUT[5] 1", "toggle DINPUT[5] 0");
        toggle.Expect("toggle DOUTPUT[5] = 1");
        toggle.End();
        // The stored 1 is back on DOUTPUT[5] before the ID line is printed.
        bench.StartProcessor().Expect("toggle DOUTPUT[5] = 1", "ID: (toggle) NumInputs= 8");
    }
}
