// Stand-in for the control processor running a SIMPL program: it creates the six user modules,
// initializes them, sets the gateway's parameters, connects their signals, runs each FunctionMain,
// then takes one command a line on standard input, `<instance> <SIGNAL>[<index>] <value>` (a string
// value as hex bytes), and prints each output as it changes, `<instance> <SIGNAL>[<index>] = <value>`.
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

if (args.Length != 2 || !ushort.TryParse(args[1], out var port))
{
    Console.Error.WriteLine("usage: Processor <gateway IP> <gateway port>");
    return 1;
}

const CrestronStringEncoding ascii = CrestronStringEncoding.eEncodingASCII;
var modules = new Dictionary<string, SplusObject>
{
    ["ritro"] = new UserModule_BRIRITRO.UserModuleClass_BRIRITRO("ritro", "001", ascii),
    ["dimmer"] = new UserModule_BRIBELIA_DOMINA_MODBUS_DIMMER_V1_01.UserModuleClass_BRIBELIA_DOMINA_MODBUS_DIMMER_V1_01("dimmer", "002", ascii),
    ["gateway"] = new UserModule_BRIBELIA_DOMINA_MODBUS_GATEWAY_V1_01.UserModuleClass_BRIBELIA_DOMINA_MODBUS_GATEWAY_V1_01("gateway", "003", ascii),
    ["shutter"] = new UserModule_BRIBELIA_DOMINA_MODBUS_SHUTTER_V1_01.UserModuleClass_BRIBELIA_DOMINA_MODBUS_SHUTTER_V1_01("shutter", "004", ascii),
    ["syvidex"] = new UserModule_SYVIDEX.UserModuleClass_SYVIDEX("syvidex", "005", ascii),
    ["toggle"] = new UserModule_MULTI_TOGGLE_MEMORY_V2_01.UserModuleClass_MULTI_TOGGLE_MEMORY_V2_01("toggle", "006", ascii),
};
foreach (var module in modules.Values)
{
    module.LogosSplusInitialize();
    module.LogosSimplSharpInitialize();
}

var gateway = modules["gateway"];
for (int n = 1; n <= 5; n++)
    ((UShortParameter)Signal(gateway, $"MODULE{n}")).Value = (ushort)(n <= 4 ? 1 : 0);
((StringParameter)Signal(gateway, "IP")).UpdateValue(args[0]);
((UShortParameter)Signal(gateway, "PORT")).Value = port;

foreach (var (name, module) in modules)
    foreach (var field in module.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
    {
        var label = $"{name} {field.Name.Replace("__DOLLAR__", "$")}";
        if (field.GetValue(module) is OutputSignal output)
            Show(output, label);
        else if (field.GetValue(module) is IEnumerable<OutputSignal> outputs)
            foreach (var (item, index) in outputs.Select((item, index) => (item, index)).Skip(1))
                Show(item, $"{label}[{index}]");
    }

string[] devices = { "ritro", "dimmer", "shutter", "syvidex" };
for (int n = 1; n <= devices.Length; n++)
{
    Connect((OutputSignal)Signal(modules[devices[n - 1]], "TX$"), (InputSignal)Signal(gateway, "FROM_MODULE$", n));
    Connect((OutputSignal)Signal(gateway, "TO_MODULE$", n), (InputSignal)Signal(modules[devices[n - 1]], "RX$"));
}
for (int n = 1; n <= 8; n++)
    ((InputSignal)Signal(modules["toggle"], "DINPUT", n)).Defined = true;

foreach (var module in modules.Values)
    module.FunctionMain(null);

var command = new Regex(@"^\s*(\S+)\s+([\w$]+)(?:\[(\d{1,5})\])?\s+(.*?)\s*$");
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim().Length == 0)
        continue;
    var match = command.Match(line);
    if (!match.Success)
    {
        Console.WriteLine($"error: not a command, `<instance> <SIGNAL>[<index>] <value>`: {line}");
        continue;
    }
    if (!modules.TryGetValue(match.Groups[1].Value, out var module))
    {
        Console.WriteLine($"error: unknown instance '{match.Groups[1].Value}'");
        continue;
    }
    int? index = match.Groups[3].Success ? int.Parse(match.Groups[3].Value) : null;
    if (Signal(module, match.Groups[2].Value, index) is not InputSignal input)
    {
        Console.WriteLine($"error: unknown input '{match.Groups[2].Value}{(index == null ? "" : $"[{index}]")}' of {match.Groups[1].Value}");
        continue;
    }
    var value = match.Groups[4].Value;
    try
    {
        input.Set(input is StringInput ? Convert.FromHexString(value.Replace(" ", "")).Aggregate("", (text, b) => text + (char)b) : ushort.Parse(value));
    }
    catch (Exception e) when (e is FormatException or OverflowException)
    {
        Console.WriteLine($"error: bad value '{value}' ({(input is StringInput ? "hex bytes" : "0 to 65535")})");
    }
}
return 0;

// A module's signal by the name it declares ($ for __DOLLAR__), with its index in an array.
static object Signal(SplusObject module, string name, int? index = null)
{
    var value = module.GetType().GetField(name.Replace("$", "__DOLLAR__"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(module);
    if (value is IEnumerable items)
        return index > 0 ? items.Cast<object>().ElementAtOrDefault(index.Value) : null;
    return index == null ? value : null;
}

// Wiring here is a direct event hookup: the input's Set runs on the thread that changed the
// output, before that output's setter returns. Defined is also set by hand here, whereas on a
// processor IsSignalDefined reflects the connections drawn in the compiled SIMPL program.
static void Connect(OutputSignal output, InputSignal input)
{
    output.Changed += input.Set;
    input.Defined = true;
}

static void Show(OutputSignal output, string label) =>
    output.Changed += value => Console.WriteLine($"{label} = {(value is string text ? string.Join(" ", text.Select(c => ((int)c).ToString("X2"))) : value)}");
