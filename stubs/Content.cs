// Stand-in for Android.Content (Context, Intent, Bundle, resources, assets, package info) of Xamarin.Android:
// app data under Android.Runtime.AppData, packaged Resources/ and Assets/ read from the app's output folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Answers Context calls from the app's output folder and this machine instead of an installed
    /// package. Resources and assets are read from files, package facts from the manifest source,
    /// and battery state from the power supply. FileCreationMode here has only Private, while
    /// Xamarin.Android also defines Append and other modes.
    /// </summary>
    public enum FileCreationMode { Private = 0 }

    public abstract class Context : Java.Lang.Object
    {
        public const string TelephonyService = "phone";
        public const string ConnectivityService = "connectivity";
        public const string VibratorService = "vibrator";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";

        public virtual Resources Resources => Resources.Instance;
        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual Java.IO.File FilesDir => new Java.IO.File(AppData.FilesDir);
        public virtual string PackageName => PackageManager.Manifest.Attribute("package")?.Value;
        public virtual PackageManager PackageManager => new PackageManager();
        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual ISharedPreferences GetSharedPreferences(string sName, FileCreationMode mode) { return SharedPreferencesFile.Open(sName); }

        public virtual Java.Lang.Object GetSystemService(string sName)
        {
            if (sName == LayoutInflaterService) return new Android.Views.LayoutInflater(this);
            return SystemServices.Get(sName);
        }

        public string GetString(int iResId) { return Resources.GetString(iResId); }

        /// <summary>Only the sticky battery broadcast is asked for: its status read from this machine's power supply.</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver oReceiver, IntentFilter oFilter)
        {
            // The receiver is never stored or called, so it gets no later battery changes, which
            // Android would deliver to it. Any other filter just gets null here.
            if (!oFilter.Actions.Contains(Intent.ActionBatteryChanged)) return null;
            var oIntent = new Intent(Intent.ActionBatteryChanged);
            string sStatus = null, sOnline = null;
            try
            {
                foreach (string sDir in Directory.GetDirectories("/sys/class/power_supply"))
                {
                    string sType = MachineIdentity.ReadFile(Path.Combine(sDir, "type"));
                    if (sType == "Battery") sStatus ??= MachineIdentity.ReadFile(Path.Combine(sDir, "status"));
                    else if (MachineIdentity.ReadFile(Path.Combine(sDir, "online")) == "1") sOnline = sType;
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            Android.OS.BatteryStatus eStatus = sStatus == "Charging" ? Android.OS.BatteryStatus.Charging
                : sStatus == "Full" ? Android.OS.BatteryStatus.Full
                : sStatus == "Discharging" ? Android.OS.BatteryStatus.Discharging
                : sStatus == "Not charging" ? Android.OS.BatteryStatus.NotCharging : Android.OS.BatteryStatus.Unknown;
            oIntent.PutExtra(Android.OS.BatteryManager.ExtraStatus, (int)eStatus);
            // no battery at all: the machine runs on mains power
            int iPlugged = sOnline == "USB" ? (int)Android.OS.BatteryPlugged.Usb : (sOnline != null || sStatus == null) ? (int)Android.OS.BatteryPlugged.Ac : 0;
            oIntent.PutExtra(Android.OS.BatteryManager.ExtraPlugged, iPlugged);
            return oIntent;
        }
    }

    public class ContextWrapper : Context { }

    public abstract class BroadcastReceiver : Java.Lang.Object { }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();
        public IntentFilter(string sAction) { Actions.Add(sAction); }
    }


    public class Intent : Java.Lang.Object
    {
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";

        public Intent() { }
        public Intent(string sAction) { Action = sAction; }
        /// <summary>
        /// The context is ignored and the component is kept as a Type, where Android holds a
        /// ComponentName.
        /// </summary>
        public Intent(Context oContext, Type tActivity) { Component = tActivity; }

        public string Action { get; set; }
        /// <summary>The activity class an explicit intent starts.</summary>
        public Type Component { get; }
        public Android.OS.Bundle Extras { get; } = new Android.OS.Bundle();

        Intent Put(string sKey, object o) { Extras.m_oValues[sKey] = o; return this; }
        public Intent PutExtra(string sKey, string s) { return Put(sKey, s); }
        public Intent PutExtra(string sKey, bool b) { return Put(sKey, b); }
        public Intent PutExtra(string sKey, int i) { return Put(sKey, i); }
        public Intent PutExtra(string sKey, int[] ai) { return Put(sKey, ai); }
        public Intent PutExtra(string sKey, string[] as_) { return Put(sKey, as_); }
        public Intent PutExtra(string sKey, byte[] ab) { return Put(sKey, ab); }
        public Intent PutExtra(string sKey, Java.Lang.Object o) { return Put(sKey, o); }

        T Get<T>(string sKey, T tDefault) { return Extras.m_oValues.TryGetValue(sKey, out object o) && o is T t ? t : tDefault; }
        public string GetStringExtra(string sKey) { return Get<string>(sKey, null); }
        public bool GetBooleanExtra(string sKey, bool bDefault) { return Get(sKey, bDefault); }
        public int GetIntExtra(string sKey, int iDefault) { return Get(sKey, iDefault); }
        public int[] GetIntArrayExtra(string sKey) { return Get<int[]>(sKey, null); }
        public string[] GetStringArrayExtra(string sKey) { return Get<string[]>(sKey, null); }
        public byte[] GetByteArrayExtra(string sKey) { return Get<byte[]>(sKey, null); }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4, SensorPortrait = 7, FullUser = 13 }
    [Flags] public enum ConfigChanges { KeyboardHidden = 0x20, Orientation = 0x80, ScreenSize = 0x400 }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; internal set; }
        public string VersionName { get; internal set; }
    }

    /// <summary>Package facts come from the app's Properties/AndroidManifest.xml.</summary>
    public class PackageManager : Java.Lang.Object
    {
        static readonly XNamespace s_nsAndroid = "http://schemas.android.com/apk/res/android";
        internal static XElement Manifest => XDocument.Load(Path.Combine(AppData.PackageDir, "Properties", "AndroidManifest.xml")).Root;

        /// <summary>
        /// The package name and flags are ignored, so every name gets this app's facts, where
        /// Android throws NameNotFoundException for an unknown package.
        /// </summary>
        public PackageInfo GetPackageInfo(string sPackageName, int iFlags)
        {
            XElement x = Manifest;
            return new PackageInfo
            {
                VersionCode = int.Parse(x.Attribute(s_nsAndroid + "versionCode")?.Value ?? "0"),
                VersionName = x.Attribute(s_nsAndroid + "versionName")?.Value,
            };
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>Packaged assets: the app's Assets/ folder.</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        /// <summary>
        /// A missing asset raises System.IO's FileNotFoundException, where Android's AssetManager
        /// throws a Java IOException.
        /// </summary>
        public Stream Open(string sFileName) { return System.IO.File.OpenRead(Path.Combine(AppData.PackageDir, "Assets", sFileName)); }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>Logical density of a 240 dpi phone screen.</summary>
        public float Density => 1.5f;
        /// <summary>Density times the system font scale, which ANDROID_FONT_SCALE sets (default 1).</summary>
        public float ScaledDensity => Density * float.Parse(Environment.GetEnvironmentVariable("ANDROID_FONT_SCALE") ?? "1", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Resource values from the app's Resources/values/*.xml and Resources/drawable/, looked up by the ids of the app's Resource class.</summary>
    public partial class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int iId) { return ResourceTable.Value(iId, "string"); }
        public int GetInteger(int iId)
        {
            if (iId == Android.Resource.Integer.ConfigShortAnimTime) return 200;
            return int.Parse(ResourceTable.Value(iId, "integer"));
        }
        public Android.Graphics.Color GetColor(int iId) { return ResourceTable.ParseColor(ResourceTable.Value(iId, "color")); }
        public Android.Graphics.Drawables.Drawable GetDrawable(int iId) { return ResourceTable.Drawable(ResourceTable.Name(iId, "Drawable")); }
    }
}

namespace Android.Runtime
{
    /// <summary>Maps the app's Resource ids to names and reads the packaged resource files.</summary>
    public static class ResourceTable
    {
        static Type s_tResource;
        static Dictionary<string, string> s_oValues;

        /// <summary>Called with the first activity's type: its assembly holds the app's Resource class.</summary>
        public static void Use(Type tAppType)
        {
            if (s_tResource == null)
                s_tResource = tAppType.Assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
        }

        internal static Type AppResource => s_tResource;
        static Type Kind(string sKind) { return s_tResource?.GetNestedType(sKind); }

        public static string Name(int iId, string sKind)
        {
            FieldInfo f = Kind(sKind)?.GetFields().FirstOrDefault(fi => fi.FieldType == typeof(int) && (int)fi.GetValue(null) == iId);
            if (f == null) throw new Android.Content.Res.Resources.NotFoundException(sKind + " 0x" + iId.ToString("x8"));
            return f.Name;
        }

        public static int Id(string sName, string sKind)
        {
            FieldInfo f = Kind(sKind)?.GetField(sName);
            if (f == null) throw new Android.Content.Res.Resources.NotFoundException(sKind + " " + sName);
            return (int)f.GetValue(null);
        }

        /// <summary>The name of a view id, from the app's Resource.Id or Android's own ids; null when it has none.</summary>
        public static string IdName(int iId)
        {
            if (iId == Android.Resource.Id.List) return "list";
            return Kind("Id")?.GetFields().FirstOrDefault(fi => (int)fi.GetValue(null) == iId)?.Name;
        }

        public static string Value(int iId, string sTag)
        {
            string sKind = char.ToUpperInvariant(sTag[0]) + sTag.Substring(1);
            return Lookup(sTag + "/" + Name(iId, sKind));
        }

        static string Lookup(string sKey)
        {
            if (s_oValues == null)
            {
                var o = new Dictionary<string, string>();
                foreach (string sFile in Directory.GetFiles(Path.Combine(AppData.PackageDir, "Resources", "values"), "*.xml"))
                    foreach (XElement x in XDocument.Load(sFile).Root.Elements())
                        o[x.Name.LocalName + "/" + x.Attribute("name")?.Value] = x.Value;
                s_oValues = o;
            }
            if (!s_oValues.TryGetValue(sKey, out string s)) throw new Android.Content.Res.Resources.NotFoundException(sKey);
            return s.StartsWith("@") ? Resolve(s) : s;
        }

        /// <summary>A value as XML writes it: plain text, or @string/@color/@integer reference.</summary>
        public static string Resolve(string s)
        {
            if (s == null || !s.StartsWith("@") || s.StartsWith("@drawable/") || s.StartsWith("@+id/") || s.StartsWith("@id/") || s.StartsWith("@android:")) return s;
            return Lookup(s.Substring(1));
        }

        public static Android.Graphics.Color ParseColor(string s)
        {
            s = s.Trim().TrimStart('#');
            uint u = Convert.ToUInt32(s, 16);
            if (s.Length <= 6) u |= 0xFF000000;
            return new Android.Graphics.Color(unchecked((int)u));
        }

        public static Android.Graphics.Drawables.Drawable Drawable(string sName)
        {
            string sDir = Path.Combine(AppData.PackageDir, "Resources", "drawable");
            string sFile = Directory.Exists(sDir) ? Directory.GetFiles(sDir, sName + ".*").FirstOrDefault() : null;
            if (sFile == null) throw new Android.Content.Res.Resources.NotFoundException("drawable " + sName);
            return new Android.Graphics.Drawables.BitmapDrawable(Android.Graphics.BitmapFactory.DecodeFile(sFile));
        }
    }

    /// <summary>Xamarin's designer hook that gives library resource ids their app values; ids here are fixed at build.</summary>
    public static class ResourceIdManager
    {
        static bool s_bDone;
        public static void UpdateIdValues()
        {
            if (s_bDone) return;
            s_bDone = true;
            ResourceTable.AppResource?.GetMethod("UpdateIdValues")?.Invoke(null, null);
        }
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        public class NotFoundException : Exception { public NotFoundException(string s) : base(s) { } }
    }
}
