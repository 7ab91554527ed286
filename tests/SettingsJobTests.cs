/*
 * Runs settings, device and scanner screens through the host by command list and checks the
 * printed screens, the files folder and the database. Screens splits the output at each prompt, so
 * index i is the screen after the i-th command, and the indexes below depend on how many commands
 * Login and Capture hold. Settings text and a scanner serial are given to the host before Run, and
 * Sql reads counts from the database afterwards.
 */
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;
using static TrainMobileID.Tests.HostSession;

namespace TrainMobileID.Tests
{
    /// <summary>Jobs 14 and 17 to 20 (../shared/JOBS.md), typed into the host as a person would.</summary>
    public class SettingsJobTests
    {
        /// <summary>The screens printed: [0] at start, [i] after the i-th command.</summary>
        internal static string[] Screens(string sOut) => sOut.Split("\n> ");

        [Fact]
        public void Job14_RetentionTenTransactionsRemovesOldestRowsFromListAndDb()
        {
            using var h = new HostSession();
            // Retention is set to 20 so that 11 captures all stay, then lowered to 10, with wait 2
            // before the list is read.
            string s = h.Run(Cmds(Login, "menu action_transactionretention", "select spinRetention 20 Transactions", "click btnOK",
                Enumerable.Repeat(Capture, 11).SelectMany(a => a).ToArray(),
                "menu action_transactionretention", "select spinRetention 10 Transactions", "click btnOK", "wait 2"));
            Assert.Contains("list ListView, 10 rows", HostSession.Last(s));
            Assert.Equal(10L, Sql(h, "select count(*) from Transactions"));
            // The check for key 1 counts on the first capture having PKID 1, so a zero count shows
            // the oldest row was removed.
            Assert.Equal(0L, Sql(h, "select count(*) from Transactions where PKID = 1"));
        }

        [Fact]
        public void Job17_DeviceInfoFromLoginAndMainMenusShowsIdsAndTapShowsBarcode()
        {
            using var h = new HostSession();
            // a[1] is device info from the login menu, a[2] the serial tapped, a[3] and a[4] the
            // two ups back to login, a[5] to a[7] the three Login commands, and a[8] device info
            // from the main menu.
            string[] a = Screens(h.Run(Cmds("menu action_deviceinfo", "click txtScannerSerialNumber", "up", "up", Login, "menu action_deviceinfo")));
            // Both openings must show the same fields, whichever menu they came from.
            foreach (string sInfo in new[] { a[1], a[8] })
            {
                Assert.Contains("== DeviceInfoActivity", sInfo);
                Assert.Contains("txtScannerSerialNumber EditText \"SN-TEST-1\"", sInfo);
                Assert.Matches("txtPhoneMachineName EditText \"[^\"]+\"", sInfo);
                Assert.Matches("txtPhoneSerialNumber EditText \"[^\"]+\"", sInfo);
                Assert.Contains("txtScannerSDK EditText \"IBScan", sInfo);
                Assert.Matches("txtDeviceInfoAppVersion EditText \".+ v\\d+\"", sInfo);
                Assert.Contains("txtDeviceInfoURL EditText \"TrainingMode\"", sInfo);
            }
            // Tapping the serial opens an image screen titled with the serial.
            Assert.Contains("== DisplayImageActivity: Train MobileID / Scanner Serial Number: SN-TEST-1", a[2]);
            Assert.Matches("imgImage ImageView image \\d+x\\d+", a[2]);
            Assert.Contains("== LoginActivity", a[4]);
        }

        [Fact]
        public void Job18_TestScannerFromLoginAndMainMenusCapturesOnItsOwn()
        {
            using var h = new HostSession();
            // a[1] and a[2] are test scanner and its capture from login, a[3] to a[5] Login, a[6]
            // and a[7] the same pair from the main menu, and a[8] is after wait 2.
            string[] a = Screens(h.Run(Cmds("menu action_testscanner", "click btnCapture", Login, "menu action_testscanner", "click btnCapture", "wait 2")));
            Assert.Contains("== ScannerCaptureIBActivity", a[1]);
            Assert.Contains("spinFinger Spinner \"Right Index\" of Right Index, Left Index", a[1]);
            Assert.Contains("== LoginActivity", a[2]);
            // After one capture the test screen has returned to login and logged the capture.
            Assert.Contains("scanner SN-TEST-1: captured", a[2]);
            Assert.Contains("== ScannerCaptureIBActivity", a[6]);
            Assert.Contains("scanner SN-TEST-1: captured", a[7]);
            Assert.DoesNotContain("exception", a[7]);
            // A test capture adds no transaction row to the main list.
            Assert.Contains("list ListView, 0 rows", a[8]);
            Assert.True(File.Exists(Path.Combine(h.FilesDir, "fp1.bmp")));
        }

        [Fact]
        public void Job19_CaptureScreenWritesChosenFingerAndNewScannerReinitialises()
        {
            using var h = new HostSession();
            // a[1] to a[3] are Login, a[4] opens capture, a[5] and a[6] toggle the menu items,
            // a[7] picks the finger, a[8] to a[11] capture and OK twice, and a[14] is view prints.
            string[] a = Screens(h.Run(Cmds(Login, "click btnCaptureOne", "menu action_fpcaptureautonext", "menu action_fpcapturebeep",
                "select spinFinger Right Thumb", "click btnCapture", "click btnOK", "click btnCapture", "click btnOK", "wait 2", "long 0", "menu action_viewprints")));
            Assert.Contains("of Right Thumb, Right Index, Right Middle, Left Thumb, Left Index, Left Middle", a[4]);
            Assert.Contains("imgPreview ImageView image 24x20", a[8]);
            Assert.Contains("beep:", a[8]);
            Assert.Contains("vibrate:", a[8]);
            // After the first OK the capture screen is still showing.
            Assert.Contains("== ScannerCaptureIBActivity", a[9]);
            Assert.Contains("txtFinger1 TextView \"Right Thumb\"", a[14]);
            // Each pattern matches exactly one file, so one capture wrote one BMP and one WSQ for
            // each finger.
            foreach (string sExt in new[] { "_fp1.BMP", "_fp1.WSQ", "_fp2.BMP", "_fp2.WSQ" })
                Assert.Single(Directory.GetFiles(h.FilesDir, "*" + sExt));
            // A BMP file begins with the characters BM.
            Assert.StartsWith("BM", File.ReadAllText(Directory.GetFiles(h.FilesDir, "*_fp1.BMP")[0]));

            // The same host with a new serial; device info at the end must show it.
            h.Serial = "SN-TEST-2";
            string s = h.Run(Cmds(Login, "click btnCaptureOne", "click btnCapture", "click btnOK", "click btnCapture", "click btnOK", "menu action_deviceinfo"));
            Assert.Contains("txtScannerSerialNumber EditText \"SN-TEST-2\"", HostSession.Last(s));
        }

        [Fact]
        public void Job20_SettingsFileSkipsLoginAndHidesCjisName()
        {
            using var h = new HostSession();
            // Skip login is on, so the app starts on the main screen at a[0] and Capture runs
            // without Login.
            Settings(h, "Skip Login: ON\nAndroid Hide Name Column: OFF\nNo CJIS Data: ON\n");
            string[] a = Screens(h.Run(Cmds(Capture, "wait 4")));
            Assert.Contains("== MainActivity", a[0]);
            // The capture button's text ends at the line end.
            Assert.Matches("btnCaptureOne Button \"Capture\"\\s*\n", a[0]);
            Assert.Contains("TextView \"Name\"", a[0]);
            // Both columns of row 0 carry the " ! " marker before Hit, and the row ends with a
            // digit.
            Assert.Matches("row 0:  ! Hit \\|  ! Hit \\| \\d", a[4]);
        }

        [Fact]
        public void Job21_AutoLogoffClosesAppAfterTheIdleMinutes()
        {
            using var h = new HostSession();
            Settings(h, "Auto Logoff Minutes: 1\n");
            // a[4] is after wait 30 and a[5] after wait 40: the app is still open at 30 idle
            // seconds and has closed at 70, past the one-minute limit.
            string s = h.Run(Cmds(Login, "wait 30", "wait 40"));
            Assert.Contains("== MainActivity", Screens(s)[4]);
            Assert.DoesNotContain("(the app has closed)", Screens(s)[4]);
            Assert.Contains("(the app has closed)", Screens(s)[5]);
        }
    }
}
