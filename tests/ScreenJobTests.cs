/*
 * Drives the app host with scripted command lists and checks the text screens it prints after each
 * command. Session builds a list of login, a number of capture sequences and the extra commands.
 * At cuts out the screen shown after the n-th typing of one command, and each test asserts on
 * those slices or on HostSession.Last. Some tests call Run twice on one HostSession, so files,
 * preferences and rows written in the first run are read back in the second.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace TrainMobileID.Tests
{
    /// <summary>Jobs 8-13, 15 and 16 (../shared/JOBS.md): record, text, prints, image, row menu, review, swipe, options.</summary>
    public class ScreenJobTests
    {
        /// <summary>
        /// One capture as typed: open the capture screen, press capture twice, then wait 4 before
        /// the next command.
        /// </summary>
        static readonly string[] s_asCapture = { "click btnCaptureOne", "click btnCapture", "click btnCapture", "wait 4" };

        /// <summary>Log in, make n captures (each gets the next canned result), then the commands.</summary>
        static string[] Session(int iCaptures, params string[] asMore)
        {
            // Enumerable.Repeat yields the same array iCaptures times and SelectMany flattens it,
            // so Session(2, "x") is Login, the four capture commands twice, then "x"; with zero
            // captures only Login and the extra commands remain.
            return HostSession.Login.Concat(Enumerable.Repeat(s_asCapture, iCaptures).SelectMany(a => a)).Concat(asMore).ToArray();
        }

        /// <summary>The screen printed after the n-th typing of a command.</summary>
        static string At(string sOut, string sCmd, int iNth = 1)
        {
            // Starting at -1 makes the first search begin at index 0; each later search starts one
            // past the previous match, which steps to the iNth typing.
            int i = -1;
            // The pattern needs a newline before the prompt and after the command, so "item 2"
            // cannot match inside a longer command such as "item 20".
            for (int n = 0; n < iNth; n++) i = sOut.IndexOf("\n> " + sCmd + "\n", i + 1, System.StringComparison.Ordinal);
            // Fails with the command named when the last search found nothing.
            Assert.True(i >= 0, "no command " + sCmd);
            // Searching from i + 3 skips this match's own "\n> ", so the next prompt marks where
            // this screen ends.
            int iEnd = sOut.IndexOf("\n> ", i + 3, System.StringComparison.Ordinal);
            // The final command has no later prompt, so its slice runs to the end of the output;
            // each slice begins with the command line itself.
            return iEnd < 0 ? sOut.Substring(i) : sOut.Substring(i, iEnd - i);
        }

        /// <summary>
        /// Makes three captures, the third with a named association and a photo, then walks the
        /// record screen and its photos, dialogs, text screens and menu items, and steps between
        /// the two hits of the oldest row.
        /// </summary>
        [Fact]
        public void Job08_RecordScreenShowsHitsPhotosAndMenu()
        {
            using var h = new HostSession();
            // captures 1 and 2 get the two-hit and FBI-only results; capture 3 (with association and photo) the image hit
            string s = h.Run(Session(2, "menu action_captureassociation", "click btnCaptureOne", "type txtMoniker Bob", "check chkCapturePhoto",
                "click btnOK", "click btnCapture", "click btnCapture", "wait 4",
                "item 0", "click imgHitPhoto", "up", "click imgAssociationPhoto", "up", "click txtName", "dialog OK",
                "click text:Sex Offender", "up", "menu action_recordinfo", "dialog OK", "menu action_refresh", "menu action_viewprints", "up", "up",
                "item 2", "click imgNext", "click imgPrev"));
            // Row 0 shows the image hit that the comment above gives to capture 3, so rows list
            // newest first.
            string sRecord = At(s, "item 0");
            Assert.Contains("txtHitCount TextView \"Hit 1 of 1\"", sRecord);
            Assert.Contains("txtName TextView \"TEST, HITIMAGE MNAME\"", sRecord);
            Assert.Contains("imgHitPhoto ImageView image 16x16", sRecord);
            Assert.Contains("\"Name Given:  Bob\"", sRecord);
            Assert.Contains("imgAssociationPhoto ImageView image 24x20", sRecord);
            // The full image screen is titled with the hit name and shows the same 16x16 image as
            // the record.
            Assert.Contains("== DisplayImageActivity: Train MobileID / TEST, HITIMAGE MNAME [up]\n  imgImage ImageView image 16x16", At(s, "click imgHitPhoto"));
            Assert.Contains("imgImage ImageView image 24x20", At(s, "click imgAssociationPhoto"));
            Assert.Contains("dialog: Train MobileID | TEST, HITIMAGE MNAME | [OK]", At(s, "click txtName"));
            string sBlob = At(s, "click text:Sex Offender");
            Assert.Contains("== TextBlobActivity: Train MobileID / Sex Offender [up]\n  txtTextBlob TextView", sBlob);
            Assert.Contains("*** SEX OFFENDER RECORD NOT ON FILE ***", sBlob);
            // A regex is used because the times in the dialog vary, and \r?\n accepts either line
            // ending.
            Assert.Matches("dialog: Train MobileID \\| Captured: .*\r?\nSend start: .*\r?\nSend done: .*\r?\nFirst Response: ", At(s, "menu action_recordinfo"));
            Assert.Contains("\"Hit 1 of 1\"", At(s, "menu action_refresh"));
            Assert.Contains("== ViewPrintsActivity", At(s, "menu action_viewprints"));
            // Row 2 is capture 1, the two-hit result, so on hit 1 the prev arrow is disabled.
            Assert.Contains("imgPrev ImageView image 8x8 disabled\n  txtHitCount TextView \"Hit 1 of 2\"", At(s, "item 2"));
            string sNext = At(s, "click imgNext");
            // After next, prev is enabled and next is disabled at hit 2 of 2.
            Assert.Contains("imgPrev ImageView image 8x8\n  txtHitCount TextView \"Hit 2 of 2\"\n  imgNext ImageView image 8x8 disabled", sNext);
            Assert.Contains("TextView \"RISC Result\"", sNext);
            Assert.Contains("\"Hit 1 of 2\"", At(s, "click imgPrev"));
        }

        [Fact]
        public void Job09_TextScreenFontSizeIsKeptForTheNextOpening()
        {
            using var h = new HostSession();
            // Larger is pressed twice on one text screen and smaller once on another, so the size
            // carries over from one text screen to the next.
            string s = h.Run(Session(1, "item 0", "click text:Wants/Warrants", "menu action_font_larger", "menu action_font_larger", "up",
                "click text:Sex Offender", "menu action_font_smaller"));
            Assert.Contains("== TextBlobActivity: Train MobileID / Sex Offender [up]", HostSession.Last(s));
            // 14 + 2 = 16 on the first opening; the second opens at 16 and steps down to 15
            string sPrefs = File.ReadAllText(Path.Combine(h.DataDir, "shared_prefs", "TrainMobileID.AppPreferences.json"));
            // The pattern allows spaces after the colon and needs a comma or brace after the
            // value, so 15 matches but 150 does not.
            Assert.Matches("\"TextBlobSize\":\\s*15[,}]", sPrefs);

            // a system font scale of 2 shows 14 sp as 42 px; one step up is still 15 sp
            using var f = new HostSession();
            // The scale goes into the environment of a second host before it runs, so this session
            // starts from the default size and its own data folder.
            f.Env["ANDROID_FONT_SCALE"] = "2";
            f.Run(Session(1, "item 0", "click text:Wants/Warrants", "menu action_font_larger"));
            sPrefs = File.ReadAllText(Path.Combine(f.DataDir, "shared_prefs", "TrainMobileID.AppPreferences.json"));
            Assert.Matches("\"TextBlobSize\":\\s*15[,}]", sPrefs);
        }

        [Fact]
        public void Job10_ViewPrintsShowsBothFingersAndOpensOne()
        {
            using var h = new HostSession();
            // Long pressing row 0 opens its context menu, and view prints is chosen from it.
            string s = h.Run(Session(1, "long 0", "menu action_viewprints", "click imgFP2"));
            // Both fingers are listed in order, each with its name above a 24x20 image.
            Assert.Contains("txtFinger1 TextView \"Right Index\"\n  imgFP1 ImageView image 24x20\n  txtFinger2 TextView \"Left Index\"\n  imgFP2 ImageView image 24x20",
                At(s, "menu action_viewprints"));
            Assert.Contains("== DisplayImageActivity: Train MobileID / Left Index [up]\n  imgImage ImageView image 24x20", HostSession.Last(s));
        }

        [Fact]
        public void Job11_FullImageClosesOnTapAndOnUp()
        {
            using var h = new HostSession();
            // imgFP1 is opened twice: the first view is closed by tapping the image, the second by
            // up, and both go back to the prints screen.
            string s = h.Run(Session(1, "long 0", "menu action_viewprints", "click imgFP1", "click imgImage", "click imgFP1", "up"));
            Assert.Contains("== DisplayImageActivity: Train MobileID / Right Index [up]\n  imgImage ImageView image 24x20", At(s, "click imgFP1"));
            // At(s, "click imgFP1") above took the first opening, and this slice shows its close
            // by tap.
            Assert.Contains("== ViewPrintsActivity", At(s, "click imgImage"));
            Assert.Contains("== ViewPrintsActivity", HostSession.Last(s));
        }

        [Fact]
        public void Job12_RowContextMenuItems()
        {
            using var h = new HostSession();
            Directory.CreateDirectory(h.FilesDir);
            // Written before the first Run so that this session reads review as on.
            File.WriteAllText(Path.Combine(h.FilesDir, "settings.txt"), "Review Status: ON\n");
            string s = h.Run(Session(1, "long 0", "menu action_timinginfo", "dialog OK", "long 0", "menu action_viewprints"));
            // The first long press, taken while review is on, lists Review in the menu.
            string sMenu = At(s, "long 0");
            Assert.Contains("context menu: TEST, HIT MIDDLENAME\n", sMenu);
            Assert.Contains("  action_review: Review", sMenu);
            Assert.Matches("dialog: Train MobileID \\| Captured: .*\r?\nSend start: .*\r?\nSend done: .*\r?\nFirst Response: ", At(s, "menu action_timinginfo"));
            Assert.Contains("== ViewPrintsActivity", HostSession.Last(s));

            // Review Status off; a resubmit that cannot read its prints keeps the error for Error Messages
            File.Delete(Path.Combine(h.FilesDir, "settings.txt"));
            // Deleting every .WSQ file in the files folder makes the resubmit below fail to read
            // its prints.
            foreach (string f in Directory.GetFiles(h.FilesDir, "*.WSQ")) File.Delete(f);
            // Login only, with no new capture, so row 0 is the transaction captured in the first
            // run.
            s = h.Run(HostSession.Login.Concat(new[] { "long 0", "menu action_resubmit", "wait 3", "long 0", "menu action_viewerrmsgs" }).ToArray());
            Assert.DoesNotContain("action_review", At(s, "long 0"));
            // Three seconds after the resubmit the row still shows waiting to send in both
            // columns.
            Assert.Contains("row 0: Waiting to Send | Waiting to Send", At(s, "wait 3"));
            Assert.Contains("dialog: Train MobileID | Error (*): Error reading fp file for submit:", HostSession.Last(s));
        }

        [Fact]
        public void Job13_ReviewIsSavedAndKeptAfterRestart()
        {
            using var h = new HostSession();
            Directory.CreateDirectory(h.FilesDir);
            File.WriteAllText(Path.Combine(h.FilesDir, "settings.txt"), "Review Status: ON\n");
            // The review is set in one run and reopened in a second Run of the same host, so the
            // spinner and comment must be read back from storage.
            h.Run(Session(1, "long 0", "menu action_review", "select spinReviewStatus Arrested NO", "type txtComment looked twice", "click btnOK"));
            string s = h.Run(HostSession.Login.Concat(new[] { "long 0", "menu action_review" }).ToArray());
            Assert.Contains("spinReviewStatus Spinner \"Arrested NO\" of Arrested YES, Arrested NO, Unknown\n  txtComment EditText \"looked twice\"", HostSession.Last(s));
        }

        [Fact]
        public void Job15_SwipeRemovesRowFromListAndDb()
        {
            using var h = new HostSession();
            // Two captures, then row 0, the newer one, is swiped; item 0 then opens the older
            // capture with its two hits.
            string s = h.Run(Session(2, "swipe 0", "item 0"));
            string sSwiped = At(s, "swipe 0");
            // Replace drops the " ! " marker so the row text compares without it.
            Assert.Contains("list ListView, 1 rows\n    row 0: Hit | Hit", sSwiped.Replace(" ! ", ""));
            Assert.Contains("\"Hit 1 of 2\"", HostSession.Last(s));
            // A fresh login with no captures still shows one row, so the swipe removed the row
            // from storage as well as from the list.
            s = h.Run(HostSession.Login);
            Assert.Contains("list ListView, 1 rows", HostSession.Last(s));
        }

        [Fact]
        public void Job16_OptionsAreKeptAndTrainingItemsSayNotSupported()
        {
            using var h = new HostSession();
            // Capture association and response beep are each chosen once, then check URL only
            // shows a not-supported dialog.
            string s = h.Run(HostSession.Login.Concat(new[] { "menu action_captureassociation", "menu action_responsebeep", "menu action_checkurl" }).ToArray());
            Assert.Contains("dialog: Train MobileID | Check URL not supported in training mode. | [OK]", HostSession.Last(s));
            s = HostSession.Last(h.Run(HostSession.Login.Concat(new[] { "menu" }).ToArray()));
            // In a second Run the bare menu command lists the options: association on and beep off
            // show that both choices were kept, and vibrate is on.
            Assert.Contains("action_captureassociation: Capture Association [x]\n  action_responsebeep: Response Beep [ ]\n  action_responsevibrate: Response Vibrate [x]", s);
            Assert.DoesNotContain("action_changepassword", s);
            Assert.DoesNotContain("action_rfp", s);
        }
    }
}
