// Stand-in for the processor's SIMPL+ runtime: the base class of a compiled user module, its
// execution context, its named waits and its non-volatile memory (NVRAM). Written from the calls
// that the six modules make; a wait counts ticks of 10 ms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Crestron.Logos.SplusLibrary;

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding { eEncodingASCII }

    public class SplusExecutionContext
    {
        public int SourceCodeLine;
    }

    public delegate void WaitFunction(object stateInfo);

    // A pending named wait.
    public class Wait
    {
        readonly SplusObject owner;
        readonly string name;
        readonly Timer timer;

        internal Wait(SplusObject owner, string name, WaitFunction callback)
        {
            this.owner = owner;
            this.name = name;
            timer = new Timer(_ => callback(this));
        }

        internal void Retime(int ticks) => timer.Change(ticks * 10, Timeout.Infinite);

        public void RemoveFromList()
        {
            lock (owner.waits)
                if (owner.waits.TryGetValue(name, out var wait) && wait == this)
                    owner.waits.Remove(name);
        }
    }

    public abstract class SplusObject
    {
        public readonly Dictionary<uint, DigitalInput> m_DigitalInputList = new();
        public readonly Dictionary<uint, DigitalOutput> m_DigitalOutputList = new();
        public readonly Dictionary<uint, AnalogInput> m_AnalogInputList = new();
        public readonly Dictionary<uint, AnalogOutput> m_AnalogOutputList = new();
        public readonly Dictionary<uint, StringInput> m_StringInputList = new();
        public readonly Dictionary<uint, StringOutput> m_StringOutputList = new();
        public readonly Dictionary<uint, object> m_ParameterList = new();
        internal readonly Dictionary<string, Wait> waits = new();
        internal readonly string InstanceName;

        public SplusStructureBase NVRAM { get; set; }

        protected SplusObject(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType)
        {
            this.InstanceName = InstanceName;
        }

        public abstract object FunctionMain(object __obj__);
        public abstract void LogosSplusInitialize();
        public abstract void LogosSimplSharpInitialize();

        public SplusExecutionContext SplusThreadStartCode(object info) => new SplusExecutionContext();
        public SplusExecutionContext SplusFunctionMainStartCode() => new SplusExecutionContext();
        public void ObjectCatchHandler(Exception e) => Console.WriteLine($"{InstanceName}: {e}");
        /// <summary>
        /// The processor keeps NVRAM variables in non-volatile memory with no save step. This stub
        /// instead writes the stored fields to its file each time this is called, and only when
        /// they differ from the last text saved.
        /// </summary>
        public void ObjectFinallyHandler(object info = null) => NVRAM?.Save();
        /// <summary>
        /// Returns at once; on the processor this call waits until system initialization is
        /// complete.
        /// </summary>
        public int WaitForInitializationComplete() => 0;
        public string GetSymbolInstanceName() => InstanceName;
        public int IsSignalDefined(InputSignal signal) => signal.Defined ? 1 : 0;
        public void Print(string format, params object[] args) => Console.Write(format, args);
        public void MakeString(StringOutput output, string format, params object[] args) => output.Send(string.Format(format, args));
        public int Byte(CrestronString text, int position) =>
            position >= 1 && position <= text.Value.Length ? text.Value[position - 1] : 0;
        public int Bit(CrestronString text, int position, int bit) => (Byte(text, position) >> bit) & 1;

        // Starts the named wait unless one of that name is pending.
        public void CreateWait(string name, int ticks, WaitFunction callback)
        {
            lock (waits)
            {
                if (waits.ContainsKey(name))
                    return;
                var wait = new Wait(this, name, callback);
                waits[name] = wait;
                wait.Retime(ticks);
            }
        }

        public void RetimeWait(int ticks, string name)
        {
            lock (waits)
                if (waits.TryGetValue(name, out var wait))
                    wait.Retime(ticks);
        }
    }

    public class SplusStructAttribute : Attribute
    {
        public readonly bool Stored;
        public SplusStructAttribute(int order, bool isStructure, bool stored) => Stored = stored;
    }

    // The fields marked stored keep their values in <instance>.nvram in the working folder.
    public abstract class SplusStructureBase
    {
        readonly SplusObject caller;
        FieldInfo[] stored = Array.Empty<FieldInfo>();
        string saved;

        protected SplusStructureBase(SplusObject __caller__) => caller = __caller__;

        string FilePath => caller.InstanceName + ".nvram";

        public void PopulateCustomAttributeList(bool populate)
        {
            stored = GetType().GetFields().Where(f => f.GetCustomAttribute<SplusStructAttribute>()?.Stored == true).ToArray();
            if (stored.Length > 0 && File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var words = line.Split(' ');
                    if (stored.FirstOrDefault(f => f.Name == words[0])?.GetValue(this) is ushort[] values)
                        for (int i = 1; i < words.Length && i <= values.Length; i++)
                            values[i - 1] = ushort.Parse(words[i]);
                }
            saved = Text();
        }

        string Text() => string.Join("\n", stored.Select(f => f.Name + " " + string.Join(" ", (ushort[])f.GetValue(this))));

        internal void Save()
        {
            lock (this)
            {
                if (stored.Length == 0 || Text() == saved)
                    return;
                saved = Text();
                File.WriteAllText(FilePath, saved);
            }
        }
    }
}
