// Stand-in for the parts of the Android runtime that the host program plays: where app data lives,
// the host's output of device lines, and the one UI thread with its queue.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Android.Runtime
{
    /// <summary>App data folder (files/, databases/, shared_prefs/): ANDROID_DATA_DIR, else ./appdata.</summary>
    public static class AppData
    {
        public static string Dir
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("ANDROID_DATA_DIR");
                if (string.IsNullOrEmpty(s)) s = Path.Combine(Directory.GetCurrentDirectory(), "appdata");
                return Path.GetFullPath(s);
            }
        }
        static string Sub(string sName) { string s = Path.Combine(Dir, sName); Directory.CreateDirectory(s); return s; }
        public static string FilesDir => Sub("files");
        public static string DatabasesDir => Sub("databases");
        public static string SharedPrefsDir => Sub("shared_prefs");
        /// <summary>Folder of the app's packaged files (Resources/, Assets/, Properties/): next to the app's assembly.</summary>
        public static string PackageDir => AppContext.BaseDirectory;
    }

    /// <summary>Lines the stand-in devices (toasts, vibrator, sounds, keyboard) print; the host shows them after each command.</summary>
    public static class HostLog
    {
        static readonly ConcurrentQueue<string> s_oLines = new ConcurrentQueue<string>();
        public static void Write(string sLine) { s_oLines.Enqueue(sLine); }
        public static List<string> Drain()
        {
            var l = new List<string>();
            while (s_oLines.TryDequeue(out string s)) l.Add(s);
            return l;
        }
    }

    /// <summary>The one UI thread: the thread that called Attach (the host's main thread) runs the queue.</summary>
    public static class UiThread
    {
        static readonly BlockingCollection<Action> s_oQueue = new BlockingCollection<Action>();
        static int s_iThreadId = -1;
        static int s_iBusy;

        public static void Attach() { s_iThreadId = Environment.CurrentManagedThreadId; }
        public static bool IsCurrent => Environment.CurrentManagedThreadId == s_iThreadId;
        public static void Post(Action a) { s_oQueue.Add(a); }
        /// <summary>Background work that the host waits for before it shows the screen (AsyncTask).</summary>
        public static void BeginWork() { Interlocked.Increment(ref s_iBusy); }
        public static void EndWork() { Interlocked.Decrement(ref s_iBusy); }
        public static bool Busy => Volatile.Read(ref s_iBusy) > 0 || s_oQueue.Count > 0;

        /// <summary>Runs queued actions until the queue is empty and no background work runs, or until the time is up.</summary>
        public static void Pump(TimeSpan tsMax, bool bUntilIdle = true)
        {
            DateTime dtEnd = DateTime.UtcNow + tsMax;
            while (true)
            {
                TimeSpan tsLeft = dtEnd - DateTime.UtcNow;
                if (tsLeft <= TimeSpan.Zero) return;
                if (s_oQueue.TryTake(out Action a, bUntilIdle ? TimeSpan.FromMilliseconds(20) : tsLeft < TimeSpan.FromMilliseconds(50) ? tsLeft : TimeSpan.FromMilliseconds(50)))
                    Run(a);
                else if (bUntilIdle && !Busy) return;
            }
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception ex) { HostLog.Write("exception on the UI thread: " + ex); }
        }
    }
}
