// Stand-in for the processor's SIMPL# threading classes that the modules' nested __CEvent__ and
// __CMutex__ classes build on, over .NET's own wait handles.
using System.Threading;

namespace Crestron.SimplSharp
{
    public class CCriticalSection {}

    public class CEvent
    {
        readonly AutoResetEvent handle = new(false);
        public void Close() => handle.Close();
        public bool Reset() => handle.Reset();
        public bool Set() => handle.Set();
        public bool Wait(int timeOutInMs) => handle.WaitOne(timeOutInMs);
    }

    public class CMutex
    {
        readonly Mutex mutex = new();
        public void Close() => mutex.Close();
        public void ReleaseMutex() => mutex.ReleaseMutex();
        public bool WaitForMutex() => mutex.WaitOne();
    }
}
