/*
 * Drives the host through whole user tasks by typed commands and checks the printed screens,
 * dialogs, toasts and list rows, and in places the database and files the app leaves in its data
 * folder. Each test opens its own HostSession; several call Run twice on one session, so the
 * second run starts the app again on the data the first run left. After picks out the screen that
 * follows a given command's echo, and Row builds a regular expression for a list row's Local and
 * FBI columns.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;
using static TrainMobileID.Tests.HostSession;

namespace TrainMobileID.Tests
{
    /// <summary>One short test a job (../shared/JOBS.md), typed into the host as a person would.</summary>
    public class JobTests
    {
        /// <summary>The screen printed after the first command sCmd (null: the screen before any command).</summary>
        static string After(string sOut, string sCmd)
        {
            // Only the first echo of sCmd is found; i points at its "> ", and with sCmd null the
            // slice starts at the beginning of the output.
            int i = sCmd == null ? 0 : sOut.IndexOf("\n> " + sCmd + "\n", StringComparison.Ordinal) + 1;
            Assert.True(i >= 0, "no command " + sCmd);
            // Searching from i + 2 skips this echo's own "> " so the next echo ends the slice; for
            // "A\n> x\nB\n> y\n" and "x", i is 2, iEnd is 7 and the result is "> x\nB\n".
            int iEnd = sOut.IndexOf("\n> ", i + 2, StringComparison.Ordinal);
            return iEnd < 0 ? sOut.Substring(i) : sOut.Substring(i, iEnd + 1 - i);
        }

        /// <summary>A list row's Local and FBI texts: Hit (new or seen) or No Hit.</summary>
        static string Row(int i, bool bLocal, bool bFbi) => "row " + i + ": " + H(bLocal) + " \\| " + H(bFbi) + " \\|";
        /// <summary>
        /// The "row N: " prefix in Row keeps "No Hit" from matching the Hit pattern, and the
        /// optional " ! " lets a hit match whether or not it carries that mark.
        /// </summary>
        static string H(bool bHit) => bHit ? "(?: ! )?Hit" : "No Hit";

        [Fact]
        public void Job01_FirstStartStoresScannerSerialAsDeviceId_NoScannerCancels()
        {
            using var h = new HostSession();
            string s = h.Run("menu action_deviceinfo");
            Assert.Contains("toast: Connecting to scanner", After(s, null));
            Assert.Contains("== LoginActivity", After(s, null));
            // The device-info screen shows the serial from SCANNER_SERIAL, stored during the first
            // start.
            Assert.Contains("txtScannerSerialNumber EditText \"SN-TEST-1\"", HostSession.Last(s));

            // With no serial the session removes SCANNER_SERIAL, so the host starts without a
            // scanner.
            using var n = new HostSession { Serial = null };
            s = n.Run("menu action_deviceinfo");
            Assert.Contains("toast: No scanner attached.", After(s, null));
            Assert.Matches("== MainActivity(.|\n)*btnCaptureOne Button \"Capture\" disabled", After(s, null));
            Assert.Contains("txtScannerSerialNumber EditText \"\"", HostSession.Last(s));
        }

        [Fact]
        public void Job02_RestartInitLoadsSavedRowsAppliesRetentionThenLogin()
        {
            using var h = new HostSession();
            h.Run(Cmds(Login, Capture, "wait 3", Capture, "wait 5",
                "menu action_transactionretention", "select spinRetention 6 Hours", "click btnOK"));
            // The first run set retention to 6 hours; backdating row PKID 1 to 7 hours ago, in
            // round-trip "o" format, makes the next start delete it.
            using (var db = new SqliteConnection("Data Source=" + Path.Combine(h.DataDir, "databases", "MobileID.db") + ";Pooling=False"))
            {
                db.Open();
                var cmd = db.CreateCommand();
                cmd.CommandText = "UPDATE Transactions SET DTCaptured = $d WHERE PKID = 1";
                cmd.Parameters.AddWithValue("$d", DateTime.Now.AddHours(-7).ToString("o"));
                Assert.Equal(1, cmd.ExecuteNonQuery());
            }
            string s = h.Run(Login);
            Assert.Contains("== LoginActivity", After(s, null));
            string sMain = HostSession.Last(s);
            Assert.Contains("list ListView, 1 rows", sMain);
            // Rows list newest first, so the one left is the second capture, whose training answer
            // is FBI only.
            Assert.Matches(Row(0, false, true), sMain);
        }

        [Fact]
        public void Job03_LoginWithTrainShowsMainScreenWithCaptureEnabled()
        {
            using var h = new HostSession();
            // Training sign-in is user "train" with password "train".
            string s = h.Run("type txtUsername train", "type txtPassword train", "click btnSignIn");
            string sLast = HostSession.Last(s);
            Assert.Contains("== MainActivity", sLast);
            Assert.Matches("btnCaptureOne Button \"Capture\"\\s*\n", sLast);
        }

        [Fact]
        public void Job03_LoginRules_EmptyNameWrongPairDoneSignsIn()
        {
            using var h = new HostSession();
            // Sign-in is tried by button and by the keyboard's done action; the last pair differs
            // in case from "train" and still signs in.
            string s = h.Run("click btnSignIn", "type txtUsername train", "type txtPassword nope", "done txtPassword",
                "type txtUsername bob", "type txtPassword train", "click btnSignIn",
                "type txtUsername DWPCHANGEURL", "type txtPassword DWPCHANGEURL", "click btnSignIn",
                "type txtUsername TRAIN", "type txtPassword Train", "done txtPassword");
            Assert.Contains("txtUsername EditText \"\" error: Username is required to login.", After(s, "click btnSignIn"));
            Assert.Contains("txtPassword EditText \"\" error: Invalid username/password for training.", After(s, "done txtPassword"));
            // After finds only the first "click btnSignIn", so later attempts are checked by
            // slicing the output from where their commands begin.
            int iBob = s.IndexOf("> type txtUsername bob", StringComparison.Ordinal);
            Assert.Contains("txtPassword EditText \"\" error: Invalid username/password for training.", After(s.Substring(iBob), "click btnSignIn"));
            // the maintenance name has no built-in password
            int iMaint = s.IndexOf("> type txtUsername DWPCHANGEURL", StringComparison.Ordinal);
            Assert.Contains("txtPassword EditText \"\" error: Invalid username/password for training.", After(s.Substring(iMaint), "click btnSignIn"));
            Assert.Contains("== MainActivity", HostSession.Last(s));
        }

        [Theory]
        [InlineData("click btnCancel")]
        [InlineData("up")]
        public void Job03_RememberLastUsername_CancelOrUpClosesApp(string sClose)
        {
            using var h = new HostSession();
            Settings(h, "Remember Last Username: ON\n");
            // The first run stores the name typed at sign-in; the second run opens on the login
            // screen with it filled in.
            h.Run("type txtUsername Train", "type txtPassword train", "click btnSignIn");
            string s = h.Run(sClose);
            Assert.Contains("txtUsername EditText \"Train\"", After(s, null));
            Assert.Contains("(the app has closed)", HostSession.Last(s));
        }

        [Fact]
        public void Job04_CaptureAddsWaitingRow_SameFingerTwiceOrCancelAddsNone()
        {
            using var h = new HostSession();
            // The first capture attempt is stopped by the same-finger dialog and the second by
            // Cancel, so only the final Capture adds a row, still waiting after 1.5 seconds.
            string s = h.Run(Cmds(Login, "click btnCaptureOne", "click btnCapture", "select spinFinger Right Index", "click btnCapture",
                "dialog OK", "click btnCaptureOne", "click btnCancel", Capture, "wait 1.5"));
            Assert.Contains("dialog: Train MobileID | You may not capture the same finger twice.", s);
            string sLast = HostSession.Last(s);
            Assert.Contains("list ListView, 1 rows", sLast);
            Assert.Matches("row 0: Waiting (to Send|for Response)", sLast);
        }

        [Fact]
        public void Job05_AssociationPhotoThenScanner_TestFingersUseShippedPrints()
        {
            using var h = new HostSession();
            // The first association takes a camera picture and then goes to the scanner; the
            // second, named TestFingers, returns to the main screen without scanning.
            string s = h.Run(Cmds(Login, "menu action_captureassociation", "click btnCaptureOne",
                "type txtMoniker Bob", "type txtDescription tall", "check chkCapturePhoto", "click btnOK", "click btnCapture", "click btnCapture",
                "click btnCaptureOne", "type txtMoniker TestFingers", "type txtDescription testfingers", "check chkCapturePhoto", "click btnOK", "wait 1"));
            string sOk = After(s, "click btnOK");
            Assert.Contains("camera: picture", sOk);
            Assert.Contains("== ScannerCaptureIBActivity", sOk);
            int iTest = s.IndexOf("> type txtMoniker TestFingers", StringComparison.Ordinal);
            Assert.Contains("== MainActivity", After(s.Substring(iTest), "click btnOK"));
            Assert.Contains("list ListView, 2 rows", HostSession.Last(s));
            byte[] abAsset = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "finger7.bmp"));
            // Exactly one saved second-finger print must match the shipped finger7.bmp byte for
            // byte.
            Assert.Single(Directory.GetFiles(h.FilesDir, "*_fp2.BMP"), f => File.ReadAllBytes(f).SequenceEqual(abAsset));
        }

        [Fact]
        public void Job06_TimerSubmitsRowAndResultSignalsPerOptions()
        {
            using var h = new HostSession();
            // The vibrate menu item is toggled before capturing; the result then plays the
            // notification sound with no vibration, and the first training answer is a hit in both
            // columns.
            string s = h.Run(Cmds(Login, "menu action_responsevibrate", Capture, "wait 6"));
            string sLast = HostSession.Last(s);
            Assert.Matches(Row(0, true, true), sLast);
            Assert.Contains("sound: notification", sLast);
            Assert.DoesNotContain("vibrate:", sLast);
        }

        [Fact]
        public void Job07_SendingRowSaysSo_FinishedRowOpensRecord()
        {
            using var h = new HostSession();
            // With this setting the row is still sending after 2 seconds; the second run, without
            // the file, lets it finish on the same data.
            Settings(h, "RFP: ON\n");
            string s = h.Run(Cmds(Login, Capture, "wait 2", "item 0"));
            Assert.Contains("dialog: Train MobileID | Record is sending.", HostSession.Last(s));
            File.Delete(Path.Combine(h.FilesDir, "settings.txt"));
            s = h.Run(Cmds(Login, "wait 5", "item 0"));
            Assert.Contains("== DisplayRecordActivity", HostSession.Last(s));
            Assert.Contains("txtHitCount TextView \"Hit 1 of 2\"", HostSession.Last(s));
        }

        [Fact]
        public void Job21_BackAsksExit_CancelStaysOkCloses()
        {
            using var h = new HostSession();
            string s = h.Run(Cmds(Login, "back", "dialog Cancel", "back", "dialog OK"));
            // The dialog's message part is empty, so two spaces sit between its separators.
            Assert.Contains("dialog: Exit Train MobileID? |  | [OK] [Cancel]", After(s, "back"));
            Assert.Contains("== MainActivity", After(s, "dialog Cancel"));
            Assert.DoesNotContain("dialog:", After(s, "dialog Cancel"));
            Assert.Contains("(the app has closed)", HostSession.Last(s));
        }

        /// <summary>Training answers by capture order: both hit, FBI only, Local only twice, none; the sixth starts over.</summary>
        [Fact]
        public void Rule_TrainingResultsRotateThroughFiveAnswers()
        {
            using var h = new HostSession();
            // Six captures, each given time to get its answer before the next.
            string s = h.Run(Cmds(Login, Capture, "wait 3", Capture, "wait 3", Capture, "wait 3", Capture, "wait 3", Capture, "wait 3", Capture, "wait 5"));
            string sLast = HostSession.Last(s);
            // Rows read top down, newest capture first, so this array is the summary's order
            // reversed, with the sixth capture's both-hit on top.
            bool[,] ab = { { true, true }, { false, false }, { true, false }, { true, false }, { false, true }, { true, true } };
            for (int i = 0; i < 6; i++) Assert.Matches(Row(i, ab[i, 0], ab[i, 1]), sLast);
        }

        /// <summary>Hit counts, results, pending flags and times come back from the db after a restart, in another locale too.</summary>
        [Fact]
        public void Rule_RowsWithResultsSurviveRestart()
        {
            using var h = new HostSession();
            // Rows are written under a German locale and read back under a US one, so stored times
            // and values must not depend on the culture.
            h.Env["LC_ALL"] = "de_DE.UTF-8";
            h.Run(Cmds(Login, Capture, "wait 3", Capture, "wait 5"));
            h.Env["LC_ALL"] = "en_US.UTF-8";
            // Opens the first capture's record (row 1), goes back, then long-presses row 0 and
            // asks for its timing.
            string s = h.Run(Cmds(Login, "item 1", "up", "long 0", "menu action_timinginfo"));
            string sMain = After(s, "click btnSignIn");
            Assert.Matches(Row(0, false, true), sMain);
            Assert.Matches(Row(1, true, true), sMain);
            Assert.Contains("txtHitCount TextView \"Hit 1 of 2\"", After(s, "item 1"));
            Assert.Contains("First Response:", HostSession.Last(s));
        }
    }
}
