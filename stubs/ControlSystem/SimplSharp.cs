// Stand-in for the control system's SDK (Crestron.SimplSharp): only the members that the
// project calls, over .NET's console, thread pool, timers, events and mutexes.
using System;
using System.Threading;

namespace Crestron.SimplSharp
{
    public static class CrestronConsole
    {
        public static void PrintLine(string message, params object[] args)
        {
            Console.Out.WriteLine(message, args);
        }
    }

    public static class ErrorLog
    {
        public static void Error(string message, params object[] args)
        {
            Console.Error.WriteLine("Error: " + message, args);
        }

        public static void Notice(string message, params object[] args)
        {
            Console.Error.WriteLine("Notice: " + message, args);
        }
    }

    /// <summary>
    /// A timer that does not run until Reset(due, period) starts it.
    /// </summary>
    public class CTimer
    {
        readonly Timer timer;

        public CTimer(TimerCallback callback, object userObject)
        {
            timer = new Timer(callback, userObject, Timeout.Infinite, Timeout.Infinite);
        }

        public void Reset(long dueTime, long period)
        {
            timer.Change(dueTime, period);
        }

        public void Stop()
        {
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    public static class CrestronInvoke
    {
        public static void BeginInvoke(WaitCallback callback, object state)
        {
            ThreadPool.QueueUserWorkItem(callback, state);
        }
    }

    public class CCriticalSection
    {
    }

    public class CEvent
    {
        readonly AutoResetEvent handle = new AutoResetEvent(false);

        public void Close()
        {
            handle.Close();
        }

        public bool Reset()
        {
            return handle.Reset();
        }

        public bool Set()
        {
            return handle.Set();
        }

        public bool Wait(int timeOutInMs)
        {
            return handle.WaitOne(timeOutInMs);
        }
    }

    public class CMutex
    {
        readonly Mutex mutex = new Mutex();

        public void Close()
        {
            mutex.Close();
        }

        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }

        public bool WaitForMutex()
        {
            return mutex.WaitOne();
        }
    }
}

// The project only imports these two namespaces; a namespace reaches another assembly only
// through a type declared in it.
namespace Crestron.SimplSharp.CrestronThread
{
    static class NamespaceMarker
    {
    }
}

namespace Amib.Threading
{
    static class NamespaceMarker
    {
    }
}
