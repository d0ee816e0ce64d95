// Stand-in for the processor's SIMPL+ runtime: the signals a module declares (digital, analog and
// string inputs and outputs, parameters, 1-based signal arrays) and the events they raise.
// An input fires its handlers when the program sets it; an output hands each new value on to what
// it is connected to.
using System;
using System.Collections;
using System.Collections.Generic;
using Crestron.Logos.SplusLibrary;

namespace Crestron.Logos.SplusObjects
{
    public class SignalEventArgs
    {
        public readonly InputSignal Signal;
        public SignalEventArgs(InputSignal signal) => Signal = signal;
    }

    public class InputChangeHandlerWrapper
    {
        internal readonly Func<object, object> Handler;
        public InputChangeHandlerWrapper(Func<object, object> handler, bool option) => Handler = handler;
    }

    public abstract class InputSignal
    {
        public readonly uint Join, BaseJoin;
        public bool Defined;

        protected InputSignal(uint join, uint baseJoin)
        {
            Join = join;
            BaseJoin = baseJoin;
        }

        public abstract void Set(object value);

        /// <summary>
        /// Handlers run one after another on the caller's thread and finish before Set returns,
        /// unlike on the processor, where each SIMPL+ event runs on a thread of its own.
        /// </summary>
        protected void Raise(List<InputChangeHandlerWrapper> handlers)
        {
            foreach (var handler in handlers)
                handler.Handler(new SignalEventArgs(this));
        }
    }

    public class DigitalInput : InputSignal
    {
        public readonly List<InputChangeHandlerWrapper> OnDigitalPush = new(), OnDigitalRelease = new();
        public ushort Value { get; private set; }

        public DigitalInput(uint join, SplusObject owner) : base(join, join) {}
        public DigitalInput(uint join, uint baseJoin, SplusObject owner) : base(join, baseJoin) {}

        // Push on 0 to 1, release on 1 to 0.
        public override void Set(object value)
        {
            var level = (ushort)(Convert.ToInt32(value) != 0 ? 1 : 0);
            if (level == Value)
                return;
            Value = level;
            Raise(level == 1 ? OnDigitalPush : OnDigitalRelease);
        }
    }

    public class AnalogInput : InputSignal
    {
        public readonly List<InputChangeHandlerWrapper> OnAnalogChange = new();
        public ushort UshortValue { get; private set; }

        public AnalogInput(uint join, uint baseJoin, SplusObject owner) : base(join, baseJoin) {}

        public override void Set(object value)
        {
            UshortValue = Convert.ToUInt16(value);
            Raise(OnAnalogChange);
        }
    }

    public class StringInput : InputSignal
    {
        public readonly List<InputChangeHandlerWrapper> OnSerialChange = new();
        readonly CrestronString text;

        public StringInput(uint join, int maxLength, SplusObject owner) : this(join, join, maxLength, owner) {}
        public StringInput(uint join, uint baseJoin, int maxLength, SplusObject owner) : base(join, baseJoin) =>
            text = new CrestronString(CrestronStringEncoding.eEncodingASCII, maxLength, owner);

        public override void Set(object value)
        {
            text.UpdateValue((string)value);
            Raise(OnSerialChange);
        }

        public static implicit operator CrestronString(StringInput input) => input.text;
    }

    public abstract class OutputSignal
    {
        public event Action<object> Changed;
        internal void Send(object value) => Changed?.Invoke(value);
    }

    public class DigitalOutput : OutputSignal
    {
        ushort value;
        public DigitalOutput(uint join, SplusObject owner) {}

        public ushort Value
        {
            get => value;
            set
            {
                var level = (ushort)(value != 0 ? 1 : 0);
                if (level == this.value)
                    return;
                this.value = level;
                Send(level);
            }
        }
    }

    public class AnalogOutput : OutputSignal
    {
        ushort value;
        public AnalogOutput(uint join, SplusObject owner) {}

        public ushort Value
        {
            get => value;
            set
            {
                if (value == this.value)
                    return;
                this.value = value;
                Send(value);
            }
        }
    }

    // Set by MakeString; every string it is given goes on, as a serial signal does.
    public class StringOutput : OutputSignal
    {
        public StringOutput(uint join, SplusObject owner) {}
    }

    public class UShortParameter
    {
        public ushort Value { get; set; }
        public UShortParameter(uint join, SplusObject owner) {}
    }

    public class StringParameter : CrestronString
    {
        public StringParameter(uint join, SplusObject owner) : base(CrestronStringEncoding.eEncodingASCII, 255, owner) {}
    }

    // Indexed from 1 as in SIMPL+; index 0 is unused.
    public class InOutArray<T> : IEnumerable<T> where T : class
    {
        readonly T[] items;
        public InOutArray(int size, SplusObject owner) => items = new T[size + 1];

        public T this[int index] { get => items[index]; set => items[index] = value; }
        public T this[uint index] { get => items[index]; set => items[index] = value; }

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
