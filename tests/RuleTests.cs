/*
 * Checks the rules the app applies to retention choices, settings-file lines and finger codes,
 * each through the running host and its printed screens. Where a rule leaves a trace, the database
 * or the saved preferences file is read back as well.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static TrainMobileID.Tests.HostSession;
using static TrainMobileID.Tests.SettingsJobTests;

namespace TrainMobileID.Tests
{
    /// <summary>Rules the jobs rest on: retention strings, settings lines, finger labels.</summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("6 Hours", 9)]           // the 3 rows captured 7 hours ago go, the count is no limit
        [InlineData("20 Transactions", 12)]  // 20 is read as the limit, the age is no limit
        public void Retention_StringCullsByAgeOrCount(string sRetention, long lKept)
        {
            using var h = new HostSession();
            // Retention is first set to 20 transactions so that none of the twelve captures is
            // culled before some are backdated.
            h.Run(Cmds(Login, "menu action_transactionretention", "select spinRetention 20 Transactions", "click btnOK",
                Enumerable.Repeat(Capture, 12).SelectMany(a => a).ToArray()));
            // changes() returns the rows the update touched, so 3 confirms PKID 1 to 3 were
            // backdated; the date is put into the SQL as text in the current culture's format.
            Assert.Equal(3L, Sql(h, "update Transactions set DTCaptured = '" + DateTime.Now.AddHours(-7) + "' where PKID <= 3; select changes()"));
            // With "6 Hours" the three backdated rows go, leaving 12 - 3 = 9; with "20
            // Transactions" all 12 fit under the limit and none go.
            string s = h.Run(Cmds(Login, "wait 2", "menu action_transactionretention", "select spinRetention " + sRetention, "click btnOK", "wait 2"));
            Assert.Contains("list ListView, " + lKept + " rows", HostSession.Last(s));
            Assert.Equal(lKept, Sql(h, "select count(*) from Transactions"));
        }

        [Theory]
        [InlineData("Require User Finger: ON", true)]
        [InlineData("  require user finger :yes\r", true)]
        [InlineData("REQUIRE USER FINGER:\tTrue", true)]
        [InlineData("Require User Finger: OFF", false)]
        [InlineData("Require User Finger: 1", false)]
        public void SettingsLine_AnyLabelCaseAndSpacesWithOnYesTrue(string sLine, bool bOn)
        {
            using var h = new HostSession();
            // The second line still applies, whatever the first line was, which the missing
            // password field proves.
            Settings(h, sLine + "\nNo Password: ON\n");
            string s = h.Run();
            // Label case, spaces, a tab and a trailing carriage return are all accepted, while "1"
            // counts as off.
            Assert.Equal(bOn, s.Contains("btnSignIn Button \"Sign in w/ Finger\""));
            Assert.DoesNotContain("txtPassword", s);   // the lines around it are still read
        }

        [Fact]
        public void Settings_SeveralLinesTakeEffect()
        {
            using var h = new HostSession();
            Settings(h, "Require User Finger: yes\nUser Allowed Fingers: LM,RM\nRemember Last Username: ON\n" +
                "Android Hide Name Column: OFF\nAndroid Show Date Column: NO\nReview Status: TRUE\n");
            string[] a = Screens(h.Run(Cmds(Login, "click btnCapture", Capture, "wait 4", "long 0")));
            // The user's allowed fingers narrow the spinner to Left Middle and Right Middle.
            Assert.Contains("spinFinger Spinner \"Left Middle\" of Left Middle, Right Middle", a[3]);
            Assert.Contains("== MainActivity", a[4]);
            Assert.Contains("TextView \"Name\"", a[4]);
            Assert.DoesNotContain("TextView \"Date\"", a[4]);
            // The name column appears in the row because hiding it is off.
            Assert.Matches("row 0:  ! Hit \\|  ! Hit \\| TEST, HIT MIDDLENAME\\s*\n", a[8]);
            Assert.Contains("action_review: Review", a[9]);
            // A third run opens the login screen with the last name remembered.
            Assert.Contains("txtUsername EditText \"train\"", h.Run());
        }

        [Theory]
        [InlineData("RT", "Right Thumb", "LL", "Left Little")]
        [InlineData("RI", "Right Index", "LR", "Left Ring")]
        [InlineData("RM", "Right Middle", "LM", "Left Middle")]
        [InlineData("RR", "Right Ring", "LI", "Left Index")]
        [InlineData("RL", "Right Little", "LT", "Left Thumb")]
        [InlineData("RS", "Right Slap", "LS", "Left Slap")]
        public void FingerCodes_ShowTheirLabelsOnScannerAndViewPrints(string s1, string sLabel1, string s2, string sLabel2)
        {
            using var h = new HostSession();
            // Thirteen lowercase codes are allowed, and "Fingers" names the pair to capture, with
            // a space after the comma.
            Settings(h, "Allowed Fingers: rt,ri,rm,rr,rl,lt,li,lm,lr,ll,ls,rs,rx\nFingers: " + s1 + ", " + s2 + "\n");
            string[] a = Screens(h.Run(Cmds(Login, Capture, "wait 2", "long 0", "menu action_viewprints")));
            // The spinner lists twelve labels for the thirteen allowed codes; rx adds none.
            Assert.Contains("spinFinger Spinner \"" + sLabel1 + "\" of Right Thumb, Right Index, Right Middle, Right Ring, Right Little, " +
                "Left Thumb, Left Index, Left Middle, Left Ring, Left Little, Left Slap, Right Slap\n", a[4]);
            Assert.Contains("spinFinger Spinner \"" + sLabel2 + "\"", a[5]);
            Assert.Contains("txtFinger1 TextView \"" + sLabel1 + "\"", a[9]);
            Assert.Contains("txtFinger2 TextView \"" + sLabel2 + "\"", a[9]);
            // The saved preference joins the two codes with a comma and no space.
            Assert.Contains("\"Fingers\":\"" + s1 + "," + s2 + "\"", File.ReadAllText(Path.Combine(h.DataDir, "shared_prefs", "TrainMobileID.AppPreferences.json")));
        }
    }
}
