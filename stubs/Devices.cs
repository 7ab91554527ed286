// Stand-in for the Android devices and system services that src calls: Build, Vibrator, battery constants,
// notification ringtone, AudioTrack, TelephonyManager, BluetoothAdapter, ConnectivityManager, InputMethodManager
// and Toast. They print what they do through HostLog (no real sound); ids and names come from this machine.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Runtime;

namespace Android.Runtime
{
    /// <summary>The device object behind Context.GetSystemService for a service name, else null.</summary>
    public static class SystemServices
    {
        /// <summary>
        /// Backs the system services with this machine. Ids are hashed from its machine id and
        /// network state comes from its interfaces. Vibration, sounds, beeps, keyboard and toasts
        /// only write a line through HostLog.
        /// </summary>
        static readonly Android.OS.Vibrator s_oVibrator = new Android.OS.Vibrator();
        static readonly Android.Telephony.TelephonyManager s_oPhone = new Android.Telephony.TelephonyManager();
        static readonly Android.Net.ConnectivityManager s_oConnectivity = new Android.Net.ConnectivityManager();
        static readonly Android.Views.InputMethods.InputMethodManager s_oInput = new Android.Views.InputMethods.InputMethodManager();

        public static Java.Lang.Object Get(string sName)
        {
            switch (sName)
            {
                case "vibrator": return s_oVibrator;
                case "phone": return s_oPhone;
                case "connectivity": return s_oConnectivity;
                case "input_method": return s_oInput;
                default: return null;
            }
        }
    }

    /// <summary>This machine's identity: /etc/machine-id (else the machine name) and digit strings hashed from it.</summary>
    internal static class MachineIdentity
    {
        public static string MachineId
        {
            get
            {
                string s = ReadFile("/etc/machine-id");
                return string.IsNullOrEmpty(s) ? Environment.MachineName : s;
            }
        }

        public static string ReadFile(string sPath)
        {
            try { return File.Exists(sPath) ? File.ReadAllText(sPath).Trim() : null; }
            catch (Exception) { return null; }
        }

        /// <summary>iLen decimal digits taken from SHA-256 of sSalt and the machine id.</summary>
        public static string Digits(string sSalt, int iLen)
        {
            byte[] aHash = SHA256.HashData(Encoding.UTF8.GetBytes(sSalt + ":" + MachineId));
            var sb = new StringBuilder();
            for (int i = 0; sb.Length < iLen; i++) sb.Append((aHash[i % aHash.Length] + i / aHash.Length) % 10);
            return sb.ToString();
        }
    }
}

namespace Android.OS
{
    public interface IBinder { }

    public static class Build
    {
        /// <summary>The hardware serial: the DMI product serial if readable, else the machine id.</summary>
        public static string Serial
        {
            get
            {
                string s = MachineIdentity.ReadFile("/sys/class/dmi/id/product_serial");
                return string.IsNullOrEmpty(s) ? MachineIdentity.MachineId : s;
            }
        }
    }

    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long lMilliseconds) { HostLog.Write("vibrate: " + lMilliseconds + " ms"); }
    }

    public static class BatteryManager
    {
        public const string ExtraStatus = "status";
        public const string ExtraPlugged = "plugged";
    }

    public enum BatteryStatus { Unknown = 1, Charging = 2, Discharging = 3, NotCharging = 4, Full = 5 }

    public enum BatteryPlugged { Ac = 1, Usb = 2, Wireless = 4 }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string m_sUri;
        internal Uri(string sUri) { m_sUri = sUri; }
        public override string ToString() { return m_sUri; }
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9 }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType eType, bool bConnected) { Type = eType; IsConnected = bConnected; }
        public ConnectivityType Type { get; }
        public bool IsConnected { get; }
    }

    /// <summary>Network state of this machine: a non-loopback interface that is up is a connected network.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        static ConnectivityType TypeOf(NetworkInterface oIf)
        {
            // Every interface that is not Wi-Fi counts as Ethernet, so Mobile is never reported
            // connected.
            return oIf.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectivityType.Wifi : ConnectivityType.Ethernet;
        }

        static NetworkInterface[] UpInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(o => o.OperationalStatus == OperationalStatus.Up && o.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .ToArray();
        }

        public NetworkInfo ActiveNetworkInfo
        {
            get
            {
                NetworkInterface oIf = UpInterfaces().FirstOrDefault();
                return oIf == null ? null : new NetworkInfo(TypeOf(oIf), true);
            }
        }

        public NetworkInfo GetNetworkInfo(ConnectivityType eType)
        {
            // A NetworkInfo is returned for any type, where Android gives null for a type the
            // device lacks.
            return new NetworkInfo(eType, UpInterfaces().Any(o => TypeOf(o) == eType));
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType eType)
        {
            return new Android.Net.Uri("content://settings/system/" + eType.ToString().ToLowerInvariant() + "_sound");
        }

        public static Ringtone GetRingtone(Context oContext, Android.Net.Uri oUri)
        {
            return oUri == null ? null : new Ringtone(oUri.ToString());
        }
    }

    public class Ringtone : Java.Lang.Object
    {
        private readonly string m_sUri;
        internal Ringtone(string sUri) { m_sUri = sUri; }
        public void Play()
        {
            string sName = m_sUri.Substring(m_sUri.LastIndexOf('/') + 1);
            HostLog.Write("sound: " + (sName.EndsWith("_sound") ? sName.Substring(0, sName.Length - 6) : sName));
        }
    }

    public enum Stream { Music = 3 }
    public enum ChannelOut { Mono = 4 }
    public enum Encoding { Pcm16bit = 2 }
    public enum AudioTrackMode { Static = 0 }

    /// <summary>16-bit mono PCM track: Play reports the length and the tone's frequency (from its zero crossings).</summary>
    public class AudioTrack : Java.Lang.Object
    {
        private readonly int m_iSampleRate;
        private readonly byte[] m_aBuffer;
        private int m_iLength;

        public AudioTrack(Stream eStream, int iSampleRate, ChannelOut eChannels, Encoding eEncoding, int iBufferSize, AudioTrackMode eMode)
        {
            m_iSampleRate = iSampleRate;
            m_aBuffer = new byte[iBufferSize];
        }

        public int Write(byte[] aData, int iOffset, int iSize)
        {
            int iCount = Math.Min(iSize, m_aBuffer.Length - m_iLength);
            Array.Copy(aData, iOffset, m_aBuffer, m_iLength, iCount);
            m_iLength += iCount;
            return iCount;
        }

        public void Play()
        {
            int iSamples = m_iLength / 2, iCrossings = 0;
            for (int i = 1; i < iSamples; i++)
                if (BitConverter.ToInt16(m_aBuffer, 2 * i - 2) < 0 && BitConverter.ToInt16(m_aBuffer, 2 * i) >= 0) iCrossings++;
            long lMs = iSamples * 1000L / m_iSampleRate;
            long lHz = iSamples == 0 ? 0 : (long)iCrossings * m_iSampleRate / iSamples;
            HostLog.Write("beep: " + lMs + " ms, " + lHz + " Hz");
            // The marker fires as soon as Play runs if the written frames reach it, not after the
            // audio's playing time as on Android. For example, 8000 samples at 8000 Hz with marker
            // 4000 fire at once instead of after 0.5 s.
            if (m_iMarker > 0 && iSamples >= m_iMarker) UiThread.Post(() => MarkerReached?.Invoke(this, new MarkerReachedEventArgs()));
        }

        /// <summary>The frame after which MarkerReached is raised on the UI thread.</summary>
        private int m_iMarker;
        public int SetNotificationMarkerPosition(int iFrames) { m_iMarker = iFrames; return 0; }
        public event EventHandler<MarkerReachedEventArgs> MarkerReached;
        public class MarkerReachedEventArgs : EventArgs { }

        public void Release() { HostLog.Write("beep: track released"); }
    }
}

namespace Android.Telephony
{
    /// <summary>Phone ids hashed from this machine's id: IMEI-like 15 digits per slot, ICCID-like 20 digits.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => GetDeviceId(0);
        public string GetDeviceId(int iSlot) { return MachineIdentity.Digits("imei" + iSlot, 15); }
        public string SimSerialNumber => "89" + MachineIdentity.Digits("iccid", 18);
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter : Java.Lang.Object
    {
        /// <summary>
        /// Never null here, where Android gives null on a device without Bluetooth.
        /// </summary>
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();
        public string Name => Environment.MachineName;
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Done = 6 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    [Flags]
    public enum HideSoftInputFlags { ImplicitOnly = 1, NotAlways = 2 }

    /// <summary>The soft keyboard: shown or hidden, with the flags of the last show, as on Android.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        private bool m_bShown;
        private ShowFlags m_eShowFlags;

        public bool ShowSoftInput(Android.Views.View oView, ShowFlags eFlags)
        {
            if (oView == null) return false;
            Show(eFlags);
            return true;
        }

        public void ToggleSoftInput(ShowFlags eShowFlags, HideSoftInputFlags eHideFlags)
        {
            if (m_bShown) Hide(eHideFlags);
            else Show(eShowFlags);
        }

        public bool HideSoftInputFromWindow(Android.OS.IBinder oWindowToken, HideSoftInputFlags eFlags)
        {
            return oWindowToken != null && Hide(eFlags);
        }

        private void Show(ShowFlags eFlags)
        {
            if (!m_bShown) HostLog.Write("keyboard: shown");
            m_bShown = true;
            m_eShowFlags = eFlags;
        }

        private bool Hide(HideSoftInputFlags eFlags)
        {
            if (!m_bShown) return false;
            if ((eFlags & HideSoftInputFlags.ImplicitOnly) != 0 && (m_eShowFlags & ShowFlags.Implicit) == 0) return false;
            if ((eFlags & HideSoftInputFlags.NotAlways) != 0 && (m_eShowFlags & ShowFlags.Forced) != 0) return false;
            m_bShown = false;
            HostLog.Write("keyboard: hidden");
            return true;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        private readonly string m_sText;
        private Toast(string sText) { m_sText = sText; }

        public static Toast MakeText(Context oContext, string sText, ToastLength eDuration) { return new Toast(sText); }

        public void Show() { HostLog.Write("toast: " + m_sText); }
    }
}
