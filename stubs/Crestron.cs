// Stand-in for the Crestron SDK (SIMPL# and the SIMPL+ runtime) and for the control system
// that loads the modules. Only the members that the project's files call, handing on to .NET;
// plus the little that the example and the tests need to play the control system's part.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace Crestron.SimplSharp
{
    /// <summary>
    /// Imitates the SIMPL# locking, logging, file, reflection and MD5 classes by passing calls to
    /// their .NET counterparts, and the SIMPL+ runtime types by keeping only what a module and its
    /// caller read and write. Signals and parameters hold plain values in public fields or
    /// properties, so a test can set inputs and read outputs directly. Setting DigitalInput.Value
    /// to a new level runs the handlers added to its push or release list. Most runtime members
    /// have empty bodies or return fixed or new default objects.
    /// </summary>
    public class CCriticalSection
    {
        public void Enter() { Monitor.Enter(this); }
        public void Leave() { Monitor.Exit(this); }
    }

    public class CEvent
    {
        private readonly AutoResetEvent waitHandle = new AutoResetEvent(false);
        public void Close() { waitHandle.Close(); }
        public bool Reset() { return waitHandle.Reset(); }
        public bool Set() { return waitHandle.Set(); }
        public bool Wait(int timeOutInMs) { return waitHandle.WaitOne(timeOutInMs); }
    }

    public class CMutex
    {
        private readonly Mutex mutex = new Mutex();
        public void Close() { mutex.Close(); }
        public void ReleaseMutex() { mutex.ReleaseMutex(); }
        public bool WaitForMutex() { return mutex.WaitOne(); }
    }

    public static class ErrorLog
    {
        /// <summary>
        /// Writes only the message and the exception's Message to the console's error stream,
        /// whereas Crestron's ErrorLog records the entry in the processor's error log.
        /// </summary>
        public static void Exception(string message, Exception e)
        {
            Console.Error.WriteLine("Error: " + message + ": " + e.Message);
        }
    }

    public static class CrestronConsole
    {
        public static void PrintLine(string message, params object[] args)
        {
            Console.WriteLine(args.Length > 0 ? string.Format(message, args) : message);
        }
    }
}

namespace Crestron.SimplSharp.CrestronIO
{
    public enum FileMode { Create = System.IO.FileMode.Create }

    public enum FileAccess { Write = System.IO.FileAccess.Write }

    public class Stream : IDisposable
    {
        internal readonly System.IO.Stream Inner;
        internal Stream(System.IO.Stream inner) { Inner = inner; }
        public void Dispose() { Inner.Dispose(); }
    }

    public class FileStream : Stream
    {
        // Others may read and write the file while it is open.
        internal FileStream(string path, System.IO.FileMode mode, System.IO.FileAccess access)
            : base(new System.IO.FileStream(path, mode, access, System.IO.FileShare.ReadWrite)) { }

        public FileStream(string path, FileMode mode, FileAccess access)
            : this(path, (System.IO.FileMode)mode, (System.IO.FileAccess)access) { }

        public void Write(string text, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(text);
            Inner.Write(bytes, 0, bytes.Length);
            Inner.Flush();
        }
    }

    public static class File
    {
        public static bool Exists(string path) { return System.IO.File.Exists(path); }

        public static FileStream Create(string path)
        {
            return new FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
        }
    }

    public class StreamReader : System.IO.StreamReader
    {
        public StreamReader(string path)
            : base(new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)) { }

        public StreamReader(Stream stream) : base(stream.Inner) { }
    }

    public class StreamWriter : System.IO.StreamWriter
    {
        public StreamWriter(FileStream stream) : base(stream.Inner) { }
    }
}

namespace Crestron.SimplSharp.Reflection
{
    using Crestron.SimplSharp.CrestronIO;

    public class Assembly
    {
        private readonly System.Reflection.Assembly assembly;
        private Assembly(System.Reflection.Assembly assembly) { this.assembly = assembly; }

        // The assembly whose code calls this.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Assembly GetExecutingAssembly()
        {
            return new Assembly(System.Reflection.Assembly.GetCallingAssembly());
        }

        public Stream GetManifestResourceStream(string name)
        {
            System.IO.Stream stream = assembly.GetManifestResourceStream(name);
            return stream == null ? null : new Stream(stream);
        }
    }
}

namespace Crestron.SimplSharp.Cryptography
{
    public class MD5 : IDisposable
    {
        public byte[] ComputeHash(byte[] data) { return System.Security.Cryptography.MD5.HashData(data); }
        public void Dispose() { }
    }

    public class MD5CryptoServiceProvider : MD5 { }
}

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static bool TestForTrue(int value) { return value != 0; }
        public static int BoolToInt(bool value) { return value ? 1 : 0; }
    }
}

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding { eEncodingASCII }

    public class SignalEventArgs : EventArgs { }

    public class SplusExecutionContext
    {
        public int SourceCodeLine;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int id, bool isNvram, bool isStatic) { }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject owner) { }
        public void PopulateCustomAttributeList(bool value) { }
    }

    public class SocketInfo
    {
        public SocketInfo(int id, SplusObject owner) { }
        public bool ResolveHostName { get { return false; } }
    }

    public static class InitialParametersClass
    {
        public static bool ResolveHostName;
    }

    // A module as the control system sees it: its signals and parameters, keyed by their numbers.
    public abstract class SplusObject
    {
        public readonly Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
        public readonly Dictionary<uint, DigitalOutput> m_DigitalOutputList = new Dictionary<uint, DigitalOutput>();
        public readonly Dictionary<uint, AnalogOutput> m_AnalogOutputList = new Dictionary<uint, AnalogOutput>();
        public readonly Dictionary<uint, object> m_ParameterList = new Dictionary<uint, object>();
        protected SplusStructureBase NVRAM;

        protected SplusObject(string instanceName, string referenceID, CrestronStringEncoding encoding) { }

        public virtual object FunctionMain(object obj) { return obj; }
        public virtual void LogosSplusInitialize() { }
        public virtual void LogosSimplSharpInitialize() { }

        protected SplusExecutionContext SplusFunctionMainStartCode() { return new SplusExecutionContext(); }
        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args) { return new SplusExecutionContext(); }
        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode() { return new SplusExecutionContext(); }
        protected void WaitForInitializationComplete() { }

        protected void ObjectCatchHandler(Exception e)
        {
            Console.Error.WriteLine("Error in " + GetType().Name + ": " + e);
        }

        protected void ObjectFinallyHandler() { }
        protected void ObjectFinallyHandler(SignalEventArgs args) { }
    }

    // A 1-based array of signals or parameters.
    public class InOutArray<T>
    {
        private readonly T[] items;
        public InOutArray(uint size, SplusObject owner) { items = new T[size + 1]; }
        public T this[int index] { get { return items[index]; } set { items[index] = value; } }
        public T this[uint index] { get { return items[index]; } set { items[index] = value; } }
    }

    public class InputChangeHandlerWrapper
    {
        private readonly Func<object, object> handler;
        public InputChangeHandlerWrapper(Func<object, object> handler, bool unused) { this.handler = handler; }
        public void Invoke(SignalEventArgs args) { handler(args); }
    }

    public class DigitalInput
    {
        private ushort value;
        public readonly List<InputChangeHandlerWrapper> OnDigitalPush = new List<InputChangeHandlerWrapper>();
        public readonly List<InputChangeHandlerWrapper> OnDigitalRelease = new List<InputChangeHandlerWrapper>();

        public DigitalInput(uint id, SplusObject owner) { }
        public DigitalInput(uint id, uint arrayStart, SplusObject owner) { }

        // Set by the control system: a change to 1 runs the push handlers, to 0 the release handlers.
        public ushort Value
        {
            get { return value; }
            set
            {
                ushort level = (ushort)(value > 0 ? 1 : 0);
                if (level == this.value) return;
                this.value = level;
                foreach (var handler in (level == 1 ? OnDigitalPush : OnDigitalRelease).ToArray())
                    handler.Invoke(new SignalEventArgs());
            }
        }
    }

    public class DigitalOutput
    {
        public DigitalOutput(uint id, SplusObject owner) { }
        public int Value;
    }

    public class AnalogOutput
    {
        public AnalogOutput(uint id, SplusObject owner) { }
        public ushort Value;
    }

    public class StringParameter
    {
        public StringParameter(uint id, SplusObject owner) { }
        public StringParameter(uint id, uint size, SplusObject owner) { }
        public string Value = "";
        public override string ToString() { return Value; }
        public static implicit operator string(StringParameter parameter) { return parameter.Value; }
    }

    public class UShortParameter
    {
        public UShortParameter(uint id, SplusObject owner) { }
        public ushort Value;
    }
}
