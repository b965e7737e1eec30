// Stand-in for the control system's SDK (Crestron.Logos.SplusObjects): the runtime that loads a
// user module, holds its signals and parameters, and runs its input handlers. The host pushes or
// changes inputs, sets parameters and learns of output changes through the members marked "host".
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Crestron.SimplSharp;

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding
    {
        eEncodingASCII,
    }

    public class SplusExecutionContext
    {
        public int SourceCodeLine;
    }

    public abstract class SplusObject
    {
        protected Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
        protected Dictionary<uint, AnalogInput> m_AnalogInputList = new Dictionary<uint, AnalogInput>();
        protected Dictionary<uint, DigitalOutput> m_DigitalOutputList = new Dictionary<uint, DigitalOutput>();
        protected Dictionary<uint, AnalogOutput> m_AnalogOutputList = new Dictionary<uint, AnalogOutput>();
        protected Dictionary<uint, object> m_ParameterList = new Dictionary<uint, object>();
        protected SplusStructureBase NVRAM;

        readonly string instanceName;

        protected SplusObject(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType)
        {
            instanceName = InstanceName;
        }

        public virtual object FunctionMain(object __obj__)
        {
            return __obj__;
        }

        public virtual void LogosSplusInitialize()
        {
        }

        public virtual void LogosSimplSharpInitialize()
        {
        }

        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args)
        {
            return new SplusExecutionContext();
        }

        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode()
        {
            return new SplusExecutionContext();
        }

        protected SplusExecutionContext SplusFunctionMainStartCode()
        {
            return new SplusExecutionContext();
        }

        protected int WaitForInitializationComplete()
        {
            return 0;
        }

        protected void ObjectCatchHandler(Exception e)
        {
            ErrorLog.Error("{0}: {1}", instanceName, e);
        }

        protected void ObjectFinallyHandler()
        {
        }

        protected void ObjectFinallyHandler(SignalEventArgs args)
        {
        }
    }

    public class SignalEventArgs : EventArgs
    {
        public readonly ushort ArrayIndex;

        public SignalEventArgs(ushort arrayIndex)
        {
            ArrayIndex = arrayIndex;
        }
    }

    public class InputChangeHandlerWrapper
    {
        public readonly Func<object, object> Handler;

        /// <summary>
        /// runOnNewThread is ignored. SplusInput.Run calls each handler on the thread that calls
        /// Push or Change, so the host's call returns only after the handlers finish, unlike the
        /// SDK, which can start a handler on a thread of its own.
        /// </summary>
        public InputChangeHandlerWrapper(Func<object, object> handler, bool runOnNewThread)
        {
            Handler = handler;
        }
    }

    /// <summary>
    /// An input signal. An element of an input array takes its 1-based index from its signal
    /// number and the array's first signal number.
    /// </summary>
    public abstract class SplusInput
    {
        readonly ushort arrayIndex;

        protected SplusInput(uint signal, uint arrayBase)
        {
            arrayIndex = (ushort)(signal - arrayBase + 1);
        }

        protected void Run(List<InputChangeHandlerWrapper> handlers)
        {
            foreach (var wrapper in handlers)
                wrapper.Handler(new SignalEventArgs(arrayIndex));
        }
    }

    public class DigitalInput : SplusInput
    {
        public readonly List<InputChangeHandlerWrapper> OnDigitalPush = new List<InputChangeHandlerWrapper>();

        public DigitalInput(uint signal, SplusObject owner) : base(signal, signal) { }
        public DigitalInput(uint signal, uint arrayBase, SplusObject owner) : base(signal, arrayBase) { }

        /// <summary>host: a rising edge on the input.</summary>
        public void Push()
        {
            Run(OnDigitalPush);
        }
    }

    public class AnalogInput : SplusInput
    {
        public readonly List<InputChangeHandlerWrapper> OnAnalogChange = new List<InputChangeHandlerWrapper>();

        public AnalogInput(uint signal, SplusObject owner) : base(signal, signal) { }
        public AnalogInput(uint signal, uint arrayBase, SplusObject owner) : base(signal, arrayBase) { }

        public ushort UshortValue { get; private set; }

        /// <summary>host: a new value on the input.</summary>
        public void Change(ushort value)
        {
            UshortValue = value;
            Run(OnAnalogChange);
        }
    }

    public class AnalogOutput
    {
        ushort value;

        public AnalogOutput(uint signal, SplusObject owner) { }

        /// <summary>host: raised with the new value each time the value changes.</summary>
        public event Action<ushort> Changed;

        public virtual ushort Value
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                var handler = Changed;
                if (handler != null)
                    handler(value);
            }
        }
    }

    /// <summary>
    /// A digital signal: any non-zero value is 1.
    /// </summary>
    public class DigitalOutput : AnalogOutput
    {
        public DigitalOutput(uint signal, SplusObject owner) : base(signal, owner) { }

        public override ushort Value
        {
            get { return base.Value; }
            set { base.Value = (ushort)(value != 0 ? 1 : 0); }
        }
    }

    /// <summary>
    /// A signal array indexed from 1.
    /// </summary>
    public class InOutArray<T>
    {
        readonly T[] items;

        public InOutArray(int size, SplusObject owner)
        {
            items = new T[size];
        }

        public int Count { get { return items.Length; } }

        public T this[int index]
        {
            get { return items[index - 1]; }
            set { items[index - 1] = value; }
        }

        public T this[uint index]
        {
            get { return this[(int)index]; }
            set { this[(int)index] = value; }
        }
    }

    public class UShortParameter
    {
        public UShortParameter(uint signal, SplusObject owner) { }

        /// <summary>host: set before FunctionMain.</summary>
        public ushort Value { get; set; }
    }

    public class StringParameter
    {
        public StringParameter(uint signal, SplusObject owner) { }

        /// <summary>host: set before FunctionMain.</summary>
        public string Value { get; set; }

        public override string ToString()
        {
            return Value ?? "";
        }
    }

    public class CrestronString
    {
        readonly string text;

        /// <summary>
        /// The encoding and capacity arguments are ignored, so text of any length fits, whereas the
        /// SDK's CrestronString keeps to the capacity it is given.
        /// </summary>
        public CrestronString(CrestronStringEncoding encoding, int capacity, SplusObject owner) : this("") { }

        CrestronString(string text)
        {
            this.text = text ?? "";
        }

        public static implicit operator CrestronString(string text)
        {
            return new CrestronString(text);
        }

        public static bool operator ==(CrestronString a, CrestronString b)
        {
            return string.Equals((object)a == null ? null : a.text, (object)b == null ? null : b.text);
        }

        public static bool operator !=(CrestronString a, CrestronString b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is CrestronString && this == (CrestronString)obj;
        }

        public override int GetHashCode()
        {
            return text.GetHashCode();
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class SocketInfo
    {
        public bool ResolveHostName = true;

        public SocketInfo(int socketCount, SplusObject owner) { }
    }

    public static class InitialParametersClass
    {
        public static bool ResolveHostName;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int size, bool isNvram, bool isPacked) { }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject owner) { }

        public void PopulateCustomAttributeList(bool isNvram) { }
    }

    public static class Functions
    {
        public static bool TestForTrue(int value)
        {
            return value != 0;
        }

        public static int BoolToInt(bool value)
        {
            return value ? 1 : 0;
        }

        public static int Not(int value)
        {
            return value == 0 ? 1 : 0;
        }

        public static ushort GetLastModifiedArrayIndex(SignalEventArgs args)
        {
            return args.ArrayIndex;
        }

        public static void Delay(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Raises the output now and drops it after the given time, without waiting for it.
        /// </summary>
        public static void Pulse(int milliseconds, DigitalOutput output)
        {
            output.Value = 1;
            Task.Delay(milliseconds).ContinueWith(done => output.Value = 0);
        }
    }
}

namespace Crestron.Logos.SplusLibrary
{
    static class NamespaceMarker
    {
    }
}
