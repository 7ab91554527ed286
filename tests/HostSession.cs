/*
 * Starts the host program as a child dotnet process on a fresh temp data folder, types commands
 * into its standard input and returns everything it printed, for the tests to search. Tests set
 * Serial, Camera and Env before calling Run, which passes them to the host as environment
 * variables, and one generated greyscale bitmap serves as both the scanner and the camera image.
 * Static helpers write the settings file, read single values from the app's SQLite database, join
 * command lists and cut the last screen out of the output. Dispose removes the folder with
 * everything the runs left in it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace TrainMobileID.Tests
{
    /// <summary>Runs the host (the start command) on a fresh app data folder, with a scanner and camera image written here.</summary>
    public sealed class HostSession : IDisposable
    {
        /// <summary>
        /// The "N" format gives the Guid's 32 hex digits without hyphens, so each session,
        /// including ones in parallel tests, gets its own folder.
        /// </summary>
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "trainmobileid-" + Guid.NewGuid().ToString("N"));
        public string ScannerImage => Path.Combine(DataDir, "scan.bmp");
        public string FilesDir => Path.Combine(DataDir, "files");
        public string Serial = "SN-TEST-1";
        public bool Camera = true;
        /// <summary>More environment for the host, e.g. its locale or font scale.</summary>
        public readonly System.Collections.Generic.Dictionary<string, string> Env = new System.Collections.Generic.Dictionary<string, string>();

        public static readonly string[] Login = { "type txtUsername train", "type txtPassword train", "click btnSignIn" };
        public static readonly string[] Capture = { "click btnCaptureOne", "click btnCapture", "click btnCapture" };

        /// <summary>Commands from strings and string arrays, in order.</summary>
        public static string[] Cmds(params object[] ao) => ao.SelectMany(o => o as string[] ?? new[] { (string)o }).ToArray();

        /// <summary>Writes the settings file that the app reads at start-up.</summary>
        public static void Settings(HostSession h, string sText)
        {
            Directory.CreateDirectory(h.FilesDir);
            File.WriteAllText(Path.Combine(h.FilesDir, "settings.txt"), sText);
        }

        /// <summary>One value from the app's database.</summary>
        public static long Sql(HostSession h, string sSql)
        {
            // Pooling is off so that disposing the connection closes the database file, and a
            // later Run or Dispose is not blocked by a connection the pool kept open.
            using var c = new SqliteConnection("Data Source=" + Path.Combine(h.DataDir, "databases", "MobileID.db") + ";Pooling=False");
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = sSql;
            // SQLite hands back integers as long, so the cast holds for counts and changes(); a
            // text result or an empty result would throw here.
            return (long)cmd.ExecuteScalar();
        }

        public HostSession()
        {
            Directory.CreateDirectory(DataDir);
            WriteGreyBmp(ScannerImage, 24, 20);
        }

        /// <summary>Starts the app, types the commands and returns everything it printed.</summary>
        public string Run(params string[] asCommands)
        {
            var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = DataDir,
            };
            psi.Environment["ANDROID_DATA_DIR"] = DataDir;
            // Removing the variable rather than leaving it empty is what makes the host start with
            // no scanner attached.
            if (Serial != null) psi.Environment["SCANNER_SERIAL"] = Serial; else psi.Environment.Remove("SCANNER_SERIAL");
            psi.Environment["SCANNER_IMAGE"] = ScannerImage;
            if (Camera) psi.Environment["CAMERA_IMAGE"] = ScannerImage; else psi.Environment.Remove("CAMERA_IMAGE");
            // Env is applied last, so its entries override any of the variables set above.
            foreach (var kv in Env) psi.Environment[kv.Key] = kv.Value;
            using Process p = Process.Start(psi);
            // Standard error is drained asynchronously and dropped, so the host cannot stall on a
            // full error pipe while standard output is read to its end below.
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            foreach (string s in asCommands) p.StandardInput.WriteLine(s);
            // The trailing "quit" and closing standard input let the host finish, which is what
            // lets ReadToEnd return.
            p.StandardInput.WriteLine("quit");
            p.StandardInput.Close();
            string sOut = p.StandardOutput.ReadToEnd();
            // The wait is two minutes; on a timeout the host is killed and the output gathered so
            // far becomes the exception message.
            if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(sOut); }
            return sOut;
        }

        /// <summary>The screen printed after the last command.</summary>
        public static string Last(string sOut)
        {
            // The host echoes each command as "> command"; cutting at the quit echo keeps its
            // newline, and from "...\n> click btnSignIn\n== MainActivity ...\n> quit\n" the result
            // is "> click btnSignIn\n== MainActivity ...".
            int iQuit = sOut.LastIndexOf("\n> quit", StringComparison.Ordinal);
            if (iQuit >= 0) sOut = sOut.Substring(0, iQuit + 1);
            int i = sOut.LastIndexOf("\n> ", StringComparison.Ordinal);
            return i < 0 ? sOut : sOut.Substring(i + 1);
        }

        public static void WriteGreyBmp(string sPath, int iW, int iH)
        {
            // Each row is padded to a multiple of 4 bytes (a width of 25 gives a stride of 28),
            // and pixels start after the 14-byte file header, 40-byte info header and 256
            // four-byte palette entries: 1078.
            int iStride = (iW + 3) & ~3, iOff = 14 + 40 + 1024;
            using var w = new BinaryWriter(File.Create(sPath));
            w.Write((byte)'B'); w.Write((byte)'M'); w.Write(iOff + iStride * iH); w.Write(0); w.Write(iOff);
            // Info header: one plane, 8 bits per pixel, no compression, resolution in pixels per
            // metre, 256 palette colours; the positive height stores rows bottom-up.
            w.Write(40); w.Write(iW); w.Write(iH); w.Write((short)1); w.Write((short)8); w.Write(0); w.Write(iStride * iH); w.Write(2835); w.Write(2835); w.Write(256); w.Write(0);
            // Palette entry i has equal blue, green and red bytes, so pixel value i is grey level
            // i.
            for (int i = 0; i < 256; i++) { w.Write((byte)i); w.Write((byte)i); w.Write((byte)i); w.Write((byte)0); }
            // The pattern also fills each row's padding bytes, and its values vary from pixel to
            // pixel, so the image is not a single flat grey.
            for (int y = 0; y < iH; y++) for (int x = 0; x < iStride; x++) w.Write((byte)((x * 37 + y * 11) & 0xFF));
        }

        /// <summary>
        /// An IOException while deleting is ignored, so a file still held open leaves the folder
        /// behind instead of failing the test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(DataDir, true); } catch (IOException) { } }
    }
}
