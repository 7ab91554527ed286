// Stand-in for the small Android namespaces that src names: Android.Util.Log (written to standard error, as
// logcat is apart from the screen) and the namespaces src imports without calling into them.
namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string sTag, string sMsg) { System.Console.Error.WriteLine("D/" + sTag + ": " + sMsg); return 0; }
    }
}

// src imports these namespaces but calls nothing in them; each needs one type to exist.
namespace Android.Provider { internal static class Namespace { } }
namespace Android.Preferences { internal static class Namespace { } }
namespace Android.Hardware { internal static class Namespace { } }
namespace Android.Views.Animations { internal static class Namespace { } }
