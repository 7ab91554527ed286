// Stand-in for the fingerprint scanner SDK (Com.Integratedbiometrics.Ibscanultimate: IBScan and its
// device) and for its WSQ encoder (Com.Integratedbiometrics.NbisUtilities.WsqUtilities).
// A scanner is attached when SCANNER_SERIAL is set (that is its serial number); a capture reads the
// image file named by SCANNER_IMAGE and returns it as 8-bit grey. No served package does WSQ, so
// Compress is a plain stand-in: it stores the bitmap's grey pixels, deflated, in a small container
// ("GRY8", width, height, bit rate, then the rows top to bottom), not a real WSQ stream.
using System;
using System.IO;
using System.IO.Compression;
using Android.Graphics;
using Android.Runtime;

namespace Com.Integratedbiometrics.Ibscanultimate
{
    public class IBScanException : Exception
    {
        public IBScanException(string sMessage) : base(sMessage) { }
    }

    public class IBScan : Java.Lang.Object
    {
        private static IBScan s_oInstance;

        private IBScan() { }

        public static IBScan GetInstance(Android.Content.Context context)
        {
            if (s_oInstance == null)
            {
                s_oInstance = new IBScan();
            }
            return s_oInstance;
        }

        internal static string AttachedSerial => (Environment.GetEnvironmentVariable("SCANNER_SERIAL") ?? "").Trim();

        public int GetDeviceCount()
        {
            return AttachedSerial.Length > 0 ? 1 : 0;
        }

        public IBScanDevice OpenDevice(int iDeviceIndex)
        {
            if (iDeviceIndex < 0 || iDeviceIndex >= GetDeviceCount())
            {
                throw new IBScanException("No scanner attached.");
            }
            HostLog.Write("scanner " + AttachedSerial + ": opened");
            return new IBScanDevice(AttachedSerial);
        }

        public string GetSdkVersion()
        {
            return "IBScan stand-in " + typeof(IBScan).Assembly.GetName().Version;
        }
    }

    public class IBScanDevice : Java.Lang.Object
    {
        private readonly string m_sSerialNumber;

        internal IBScanDevice(string sSerialNumber) { m_sSerialNumber = sSerialNumber; }

        public string GetSerialNumber() { return m_sSerialNumber; }

        /// <summary>Takes one image: the SCANNER_IMAGE file as grey pixels (R = G = B, opaque).</summary>
        public Bitmap CaptureImage()
        {
            string sPath = Environment.GetEnvironmentVariable("SCANNER_IMAGE");
            if (string.IsNullOrEmpty(sPath) || !File.Exists(sPath))
            {
                throw new IBScanException("No finger on the scanner (SCANNER_IMAGE names no file).");
            }
            Bitmap oSource = BitmapFactory.DecodeFile(sPath);
            if (oSource == null)
            {
                throw new IBScanException("Cannot read the scanner image " + sPath + ".");
            }

            Bitmap oGrey = Bitmap.CreateBitmap(oSource.Width, oSource.Height, Bitmap.Config.Argb8888);
            for (int y = 0; y < oSource.Height; y++)
            {
                for (int x = 0; x < oSource.Width; x++)
                {
                    int g = Com.Integratedbiometrics.NbisUtilities.WsqUtilities.Grey(oSource.GetPixel(x, y));
                    oGrey.SetPixel(x, y, Color.Argb(255, g, g, g));
                }
            }
            oSource.Dispose();
            HostLog.Write("scanner " + m_sSerialNumber + ": captured " + System.IO.Path.GetFileName(sPath) + " (" + oGrey.Width + "x" + oGrey.Height + ")");
            return oGrey;
        }

        public void Close()
        {
            HostLog.Write("scanner " + m_sSerialNumber + ": closed");
        }
    }
}

namespace Com.Integratedbiometrics.NbisUtilities
{
    public class WsqUtilities
    {
        /// <summary>Luminance (0..255) of an ARGB colour.</summary>
        internal static int Grey(int iArgb)
        {
            int r = (iArgb >> 16) & 0xFF, g = (iArgb >> 8) & 0xFF, b = iArgb & 0xFF;
            return (r * 299 + g * 587 + b * 114 + 500) / 1000;
        }

        public static byte[] Compress(Bitmap oBitmap, float fBitRate)
        {
            int iWidth = oBitmap.Width, iHeight = oBitmap.Height;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(new byte[] { (byte)'G', (byte)'R', (byte)'Y', (byte)'8' });
            w.Write(iWidth);
            w.Write(iHeight);
            w.Write(fBitRate);
            w.Flush();
            using (DeflateStream d = new DeflateStream(ms, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[iWidth];
                for (int y = 0; y < iHeight; y++)
                {
                    for (int x = 0; x < iWidth; x++)
                    {
                        row[x] = (byte)Grey(oBitmap.GetPixel(x, y));
                    }
                    d.Write(row, 0, iWidth);
                }
            }
            return ms.ToArray();
        }
    }
}
