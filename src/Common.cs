/*
 * Supplies canned identification results and a set of static helpers that activities call
 * directly. FetchTrainingHit picks one of a few hard-coded result sets and fills two parallel
 * arrays through ref parameters. The labels come from FetchTrainingPrompts and the values are
 * built alongside them, so index i of one array labels index i of the other. The other methods
 * wrap Android services (connectivity, battery, vibration, sound, keyboard, telephony), file and
 * asset I/O, and conversion between finger numbers and labels. They also update views, hopping to
 * the UI thread when the view is attached to a window. The class keeps no state of its own apart
 * from the shared scanner field, so the helpers can be called in any order.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Net;
using Android.Database.Sqlite;
using Android.Database;
using Android.Provider;
using Android.Graphics;
using Android.Media; // enables notification sound
using Android.Util; // debugging
using Android.Hardware; // accelerometer
using Android.Views.Animations;
using System;
using System.IO;
using Com.Integratedbiometrics.Ibscanultimate;
using ZXing;
using Newtonsoft.Json;

namespace TrainMobileID
{
    /// <summary>
    /// Every member is static, so callers write Common.X without creating an instance, and the one
    /// field is shared by the whole process.
    /// </summary>
    class Common
    {
        /// <summary>
        /// Scanner handle from the IBScanUltimate library. Because it is static, every activity
        /// sees the same object. It is null until some caller assigns it, so code that reads it has
        /// to allow for null.
        /// </summary>
        public static IBScan m_ibScan;

        /// <summary>
        /// Finger numbers as getFingerLabel numbers them.
        /// </summary>
        public enum Finger
        {
            Index_right = 2,
            Index_left = 7
        }

        /// <summary>
        /// Fills sDataPrompts and sDataVals with one canned response chosen by
        /// iTrainingHitToReturn: 2 gives a local record with no wants, 3 a local record with wants,
        /// and 1 a rap-sheet style response. 0 gives the local record when iHitId is 1 and the
        /// rap-sheet response for any other iHitId. Any other selector returns without touching
        /// either array, so callers keep whatever they passed in. Each branch replaces both arrays
        /// with the same length: 14 for local results, 8 for the other kind. Example: (0, 5) yields
        /// 8 labels and 8 values, with sDataPrompts[6] "Rap Sheet:" labelling the long report in
        /// sDataVals[6].
        /// </summary>
        public static void FetchTrainingHit(int iTrainingHitToReturn, int iHitId, ref string[] sDataPrompts, ref string[] sDataVals)
        {
            // Selector 2 is the local case whose status field reports no wants, followed by three
            // notice texts.
            if (iTrainingHitToReturn == Constants.m_iTrainingResponseHitWithImage)
            {
                // Labels are fetched with 0 so that the 14 local labels line up with the 14 values
                // built below. Changing the length of one array without the other breaks the index
                // pairing that display code relies on.
                FetchTrainingPrompts(0, ref sDataPrompts);

                // Index layout matches the local labels: 0 result, 1 name, 2 date of birth, 3 SID,
                // 4 race, 5 SSN, 6 and 7 driver license and state, 8 status, 9 contributor, 10
                // OCA, and 11 to 13 the three report texts.
                sDataVals = new string[14];
                // Index 0 is "HIT" in every branch of this method, so it cannot tell the responses
                // apart on its own. For the local cases, index 8 carries the status that differs.
                sDataVals[0] = "HIT";
                sDataVals[1] = "TEST, HITIMAGE MNAME";
                sDataVals[2] = "06/07/1965";
                sDataVals[3] = "123456";
                sDataVals[4] = "W";
                sDataVals[5] = "445678923";
                // Unused fields are empty strings rather than null, so every slot in the array
                // holds a string.
                sDataVals[6] = "";
                sDataVals[7] = "";
                sDataVals[8] = "NO HIT : Complete";
                sDataVals[9] = "";
                sDataVals[10] = "";
                // Report lines are joined with Environment.NewLine, so display code that splits or
                // wraps on line breaks sees one record field per line.
                sDataVals[11] = "1L01GA0330000.DWSX-00000015 NCIC1 20100628 15:00:14 20100628 15:00:11 1024000005" + Environment.NewLine + "1L0110240000052QWA " + Environment.NewLine + "GAGBI0064" + Environment.NewLine + Environment.NewLine + "NO NCIC WANT NAM/TEST,HITIMAGE D0B/19650607 RAC/W SEX/M" + Environment.NewLine + "***MESSAGE KEY QWA SEARCHES ALL NCIC PERSONS FILES WITHOUT LIMITATIONS.";
                sDataVals[12] = "1L01GA0330000.DWSX-00000014 DEPTCOR 20100628 15:00:11 20100628 15:00:11 1024000005" + Environment.NewLine + Environment.NewLine + "*** No current Probation or Parole Information for: " + Environment.NewLine + Environment.NewLine + "RE: NAME/TEST,HITIMAGE SEX/M RACE/W DOB/1965-06-07 SSN/ ";
                // This multi-line notice is built from fixed-width lines. The trailing and padding
                // spaces are part of the text, so a monospaced view keeps its columns aligned.
                sDataVals[13] = "1L01GA0330000.DWSX-00000013 SVO 20100628 15:00:10 20100628 15:00:10 1024000005" + Environment.NewLine + Environment.NewLine + "THE FOLLOWING GEORGIA SEX OFFENDER RECORD PERTAINS TO:               " + Environment.NewLine +
                 " ORI/GAGBI0064  NAM/TEST,HITIMAGE                   SEX/M  RAC/W  DOB/19650607" + Environment.NewLine +
                 " SRN/          FBI/           SOC/         " + Environment.NewLine +
 Environment.NewLine +
" *** SEX OFFENDER RECORD NOT ON FILE ***             " + Environment.NewLine +
"******************************** END OF RECORD ********************************";
            }
            else if (iTrainingHitToReturn == Constants.m_iTrainingResponseHit)
            {
                // Same local layout and labels as selector 2. Here index 8 reports wants and index
                // 11 carries a long wants and registry report instead of a no-wants notice.
                FetchTrainingPrompts(0, ref sDataPrompts);

                sDataVals = new string[14];
                sDataVals[0] = "HIT";
                sDataVals[1] = "TEST, HIT MIDDLENAME";
                sDataVals[2] = "01/01/1979";
                sDataVals[3] = "728592";
                sDataVals[4] = "W";
                sDataVals[5] = "223456789";
                sDataVals[6] = "";
                sDataVals[7] = "";
                // This status string is what separates the wants case from selector 2's status at
                // the same index.
                sDataVals[8] = "HIT (Wants/Warrants) : Complete";
                sDataVals[9] = "";
                sDataVals[10] = "";
                // This report text matches, word for word, the one built in the iHitId 1 branch of
                // selector 0.
                sDataVals[11] = "1L01GA0330000.DWSX-00000018 NCIC1 20100628 15:45:53 20100628 15:45:53 1024000006" + Environment.NewLine + "1L0110240000062QWA " + Environment.NewLine + "GAGBI0064" + Environment.NewLine + Environment.NewLine + "***MESSAGE KEY QWA SEARCHES ALL NCIC PERSONS FILES WITHOUT LIMITATIONS." + Environment.NewLine +
"*** SEXUAL OFFENDER REGISTRY INFORMATION ***" + Environment.NewLine +
"THE SUBJECT IDENTIFIED IN THE FOLLOWING RECORD WITH NIC/728592" + Environment.NewLine +
"IS REGISTERED AS A CONVICTED SEXUAL OFFENDER.  DO NOT SEARCH, DETAIN, OR" + Environment.NewLine +
"ARREST BASED SOLELY ON THIS RECORD.  ADDITIONAL INFORMATION REGARDING" + Environment.NewLine +
"SUBJECT MAY BE AVAILABLE FROM THE INTERSTATE IDENTIFICATION INDEX." + Environment.NewLine +
Environment.NewLine +
"MKE/SEXUAL OFFENDER" + Environment.NewLine +
"ORI/FL03701Z6 NAM/SMITH,JOHNSON SEX/M RAC/W DOB/19790101" + Environment.NewLine +
"HGT/504 WGT/130 EYE/BR0 HAI/BR0 FBI/4554708" + Environment.NewLine +
"ORD/20100054 ERD/NONEXP SXP/N CRR/SEX ASSAULT" + Environment.NewLine +
"CON/19910224 OCA/2144" + Environment.NewLine +
"VLD/20060408" + Environment.NewLine +
"MIS/THE CURRENT STATUS F0R THIS SUBJECT IS DEP0RTED: F0R M0RE INF0RMATI0N," + Environment.NewLine +
"MIS/PLEASE C0NTACT THE FDLE SEXUAL 0FFENDER/PREDAT0R UNIT AT 1-888-357-7332" + Environment.NewLine +
"ADDRESS - X DEP0RTED T0 NICUARAGUA" + Environment.NewLine +
"          DEP0RTED, NG 00000" + Environment.NewLine +
"PHONE - 888 357-7332" + Environment.NewLine +
"ORI IS FL DEPT OF LAW ENFORCEMENT COMMAND CENTER 850 410-7000" + Environment.NewLine +
Environment.NewLine +
"***** END OF SEXUAL OFFENDER REGISTRY INFORMATION *****" + Environment.NewLine + Environment.NewLine + Environment.NewLine +
"MKE/WANTED PERSON" + Environment.NewLine +
"4 - NO EXTRADITION" + Environment.NewLine +
"ORI/GA0020200 NAM/SMITH, TEST SEX/M RAC/W POB/MX DOB/19790101" + Environment.NewLine +
"HGT/509 WGT/170 EYE/BR0 HAI/BLK FBI/456658781" + Environment.NewLine +
"FPC/D0PM0554488168713571 MNU/PI-GA894468714 SOC/2234566541" + Environment.NewLine +
"OLN/7285924 OLS/GA OLY/2003" + Environment.NewLine +
"OFF/PROB VIOLATION - SEE MIS" + Environment.NewLine +
"OOC/DRIVING UNDER INFLUENCE ALCOHOL" + Environment.NewLine +
"DOW/20031001 OCA/1584" + Environment.NewLine +
"WNO/1584" + Environment.NewLine +
"VLD/20100125" + Environment.NewLine +
"MIS/ADL CHRGS/DRIVING W SUS LIC X2/N0 LIC X2/LD MUSIC/PICKUP WITHIN 60 MILE" + Environment.NewLine +
"MIS/RADIUS/GA 0NLY" + Environment.NewLine +
"DNA/N" + Environment.NewLine +
"ORI IS WILLACOOCHEE PD 912 534-5991" + Environment.NewLine +
"DOB/19790101" + Environment.NewLine +
"AKA/TEST, GIL HIT" + Environment.NewLine +
"AKA/TEST,HIT GIL" + Environment.NewLine +
"AKA/GILTEST, HIT" + Environment.NewLine +
"AKA/TEST, GORGE GIL" + Environment.NewLine +
"MNU/AR-A1234567" + Environment.NewLine +
"MNU/PI-AZ987456321" + Environment.NewLine +
"MNU/AR-12554781" + Environment.NewLine +
"IMMED CONFIRM WARRANT AND EXTRADITION WITH ORI";
                // Indexes 12 and 13 repeat selector 2's texts unchanged. Between the two local
                // responses, only indexes 1 to 3, 5, 8 and 11 differ.
                sDataVals[12] = "1L01GA0330000.DWSX-00000014 DEPTCOR 20100628 15:00:11 20100628 15:00:11 1024000005" + Environment.NewLine + Environment.NewLine + "*** No current Probation or Parole Information for: " + Environment.NewLine + Environment.NewLine + "RE: NAME/TEST,HITIMAGE SEX/M RACE/W DOB/1965-06-07 SSN/ ";
                sDataVals[13] = "1L01GA0330000.DWSX-00000013 SVO 20100628 15:00:10 20100628 15:00:10 1024000005" + Environment.NewLine + Environment.NewLine + "THE FOLLOWING GEORGIA SEX OFFENDER RECORD PERTAINS TO:               " + Environment.NewLine +
                " ORI/GAGBI0064  NAM/TEST,HITIMAGE                   SEX/M  RAC/W  DOB/19650607" + Environment.NewLine +
                " SRN/          FBI/           SOC/         " + Environment.NewLine +
 Environment.NewLine +
" *** SEX OFFENDER RECORD NOT ON FILE ***             " + Environment.NewLine +
"******************************** END OF RECORD ********************************";
            }
            else if (iTrainingHitToReturn == Constants.m_iTrainingResponseNoHitRISCHit)  // RISC
            {
                // Labels are fetched with 1 so that the 8 rap-sheet labels pair with the 8 values
                // below. Index 0 shows as the result and index 6 as the report.
                FetchTrainingPrompts(1, ref sDataPrompts);
                sDataVals = new string[8];

                sDataVals[0] = "HIT";
                // Index 1 pairs with the number label, index 3 with the place-of-birth label and
                // index 4 with the action label, matching the order set in FetchTrainingPrompts.
                sDataVals[1] = "123456789";
                sDataVals[2] = "";
                sDataVals[3] = "GA";
                sDataVals[4] = "RISC_WANTS_AND_WARRANTS";
                // Index 5 is the caveat shown under "Response Caveat:". It is a single paragraph
                // with no embedded line breaks, unlike index 6.
                sDataVals[5] = "This response is based on a search of only the repository for individuals of special concern and does not preclude a record from existing in other biometric or name based repositories.  Users are permitted to rely on the RISC response in conjunction with other law enforcement tools but shall not rely solely on the RISC response for additional law enforcement action.";

                // Index 6 holds the full report as one string. The long runs of
                // Environment.NewLine only add vertical spacing between the report's repeated
                // headers and parts. Removing them changes how far the text scrolls, not its
                // content.
                sDataVals[6] =
                                Environment.NewLine +
"                   UNITED STATES DEPARTMENT OF JUSTICE" +
                                Environment.NewLine +
"                     FEDERAL BUREAU OF INVESTIGATION" +
                                Environment.NewLine +
"              CRIMINAL JUSTICE INFORMATION SERVICES DIVISION" +
                                Environment.NewLine +
"                           CLARKSBURG, WV  26306" +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
"GAGBI2800                                       ICN E2015129000000297250" +
                                Environment.NewLine +
"THE FOLLOWING RESPONSE FOR FBI NO. 123456789 DOES NOT REFLECT DATA" +
                                Environment.NewLine +
"MAINTAINED BY STATE(S) LISTED BELOW, TO OBTAIN A RESPONSE CONTAINING" +
                                Environment.NewLine +
"ALL THE DISSEMINABLE DATA, SUBMIT A CRIMINAL TEN-PRINT REQUEST." +
                                Environment.NewLine +
                                Environment.NewLine +
" NJ" +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
"                   UNITED STATES DEPARTMENT OF JUSTICE" +
                                Environment.NewLine +
"                     FEDERAL BUREAU OF INVESTIGATION" +
                                Environment.NewLine +
"              CRIMINAL JUSTICE INFORMATION SERVICES DIVISION" +
                                Environment.NewLine +
"                           CLARKSBURG, WV  26306" +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
"GAGBI2800                                       ICN E2015129000000297250" +
                                Environment.NewLine +
                                Environment.NewLine +
"BECAUSE ADDITIONS OR DELETIONS MAY BE MADE AT ANY TIME, A NEW COPY" +
                                Environment.NewLine +
"SHOULD BE REQUESTED WHEN NEEDED FOR SUBSEQUENT USE." +
                                Environment.NewLine +
"                     - FBI IDENTIFICATION RECORD -" +
                                Environment.NewLine +
                                Environment.NewLine +
"WHEN EXPLANATION OF A CHARGE OR DISPOSITION IS NEEDED, COMMUNICATE" +
                                Environment.NewLine +
"DIRECTLY WITH THE AGENCY THAT FURNISHED THE DATA TO THE FBI." +
                                Environment.NewLine +
                                Environment.NewLine +
"                            ****NOTICE****" +
                                Environment.NewLine +
"                     SUBJECT OF RECORD IS WANTED" +
                                Environment.NewLine +
"                SEE END OF RECORD FOR MORE INFORMATION" +
                                Environment.NewLine +
                                Environment.NewLine +
"NAME                                  FBI NO.        DATE REQUESTED" +
                                Environment.NewLine +
"TESTHIT,TESTING                          123456789      2015/05/09" +
                                Environment.NewLine +
                                Environment.NewLine +
"SEX  RACE  BIRTH DATE  HEIGHT  WEIGHT  EYES  HAIR" +
                                Environment.NewLine +
"M    B     1979/01/01  507     145     BRO   BLK   " +
                                Environment.NewLine +
                                Environment.NewLine +
"BIRTH PLACE" +
                                Environment.NewLine +
"NEW YORK                                " +
                                Environment.NewLine +
                                Environment.NewLine +
"PATTERN CLASS                    CITIZENSHIP" +
                                Environment.NewLine +
"                                 UNITED STATES" +
                                Environment.NewLine +
"   AU                         " +
                                Environment.NewLine +
"                              " +
                                Environment.NewLine +
"                              " +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
"1-ARRESTED OR RECEIVED 2010/05/12  SID- SID456789" +
                                Environment.NewLine +
"   AGENCY-POLICE DEPARTMENT LAKE CITY (SC0210200)" +
                                Environment.NewLine +
"     AGENCY CASE-10-00616" +
                                Environment.NewLine +
                                Environment.NewLine +
"   FINGERPRINT INFORMATION" +
                                Environment.NewLine +
"     BSI/2000164469862" +
                                Environment.NewLine +
"     PRINT DATE/2010/05/12" +
                                Environment.NewLine +
                                Environment.NewLine +
"     NAME USED-TESTHIT,WALLY" +
                                Environment.NewLine +
"     CHARGE 1-PEDESTRIAN ON CONTROLLED ACCESS HIGHWAY" +
                                Environment.NewLine +
"     CHARGE 2-PUBLIC DISORDERLY CONDUCT" +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
"END OF PART 1 - PART 2 TO FOLLOW" +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
"                   UNITED STATES DEPARTMENT OF JUSTICE" +
                                Environment.NewLine +
"                     FEDERAL BUREAU OF INVESTIGATION" +
                                Environment.NewLine +
"              CRIMINAL JUSTICE INFORMATION SERVICES DIVISION" +
                                Environment.NewLine +
"                           CLARKSBURG, WV  26306" +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
"GAGBI2800                                       ICN E2015129000000297250" +
                                Environment.NewLine +
"PART 2" +
                                Environment.NewLine +
"                  - FBI IDENTIFICATION RECORD - FBI NO.-123456789" +
                                Environment.NewLine +
"2-ARRESTED OR RECEIVED 2014/04/08  SID- SID456789" +
                                Environment.NewLine +
"   AGENCY-POLICE DEPARTMENT EUFAULA (AL0060100)" +
                                Environment.NewLine +
"     AGENCY CASE-TESTCASE" +
                                Environment.NewLine +
                                Environment.NewLine +
"   FINGERPRINT INFORMATION" +
                                Environment.NewLine +
"     BSI/2000205317874" +
                                Environment.NewLine +
"     PRINT DATE/2014/04/08" +
                                Environment.NewLine +
                                Environment.NewLine +
"     NAME USED-TESTHIT,WALLY" +
                                Environment.NewLine +
"     CHARGE 1-3562MARIJUANA POSSESS-P.O.M. 2ND" +
                                Environment.NewLine +
                                Environment.NewLine +
"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -" +
                                Environment.NewLine +
"*           WANTED                                                    *" +
                                Environment.NewLine +
"*                                                                     *" +
                                Environment.NewLine +
"*  CONFIRM THAT WARRANT IS STILL OUTSTANDING                          *" +
                                Environment.NewLine +
"*                                                                     *" +
                                Environment.NewLine +
"*  AGENCY-SHERIFF'S OFFICE LAWRENCEVILLE (GA0670002)                  *" +
                                Environment.NewLine +
"*  WANTED-NCIC #W481268670                                            *" +
                                Environment.NewLine +
"*  TESTHIT,WALLY                                                 *" +
                                Environment.NewLine +
"*  TESTING (FREE TEXT)                                                *" +
                                Environment.NewLine +
"*  CASE #14W-10629                                                    *" +
                                Environment.NewLine +
"*  DATE OF WARRANT 06/26/2014                                         *" +
                                Environment.NewLine +
"*  NOTIFY GA0670002 SHERIFF'S OFFICE LAWRENCEVILLE GA                 *" +
                                Environment.NewLine +
"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -" +
                                Environment.NewLine +
                                Environment.NewLine +
"RECORD UPDATED 2015/01/06" +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
                                Environment.NewLine +
"ALL ARREST ENTRIES CONTAINED IN THIS FBI RECORD ARE BASED ON" +
                                Environment.NewLine +
"FINGERPRINT COMPARISONS AND PERTAIN TO THE SAME INDIVIDUAL." +
                                Environment.NewLine +
                                Environment.NewLine +
"THE USE OF THIS RECORD IS REGULATED BY LAW.  IT IS PROVIDED FOR OFFICIAL" +
                                Environment.NewLine +
"USE ONLY AND MAY BE USED ONLY FOR THE PURPOSE REQUESTED.";
                // Index 7 packs extra fields as KEY=VALUE pairs, each in its own brackets, all
                // inside an outer pair of brackets. Any code reading the "Additional Info:" value
                // gets this bracketed text as is.
                sDataVals[7] = "[[OFF=TESTING][ORI=GA0123456]]";
            }
            else if (iTrainingHitToReturn == Constants.m_iTrainingResponseHitRISCHit)  // LID
            {
                // With selector 0, iHitId picks the kind of response. Exactly 1 returns the local
                // wants record; every other value, including 0 and negative ids, falls to the
                // rap-sheet branch.
                if (iHitId == 1)
                {
                    // This branch builds the same 14 values as selector 3. The two copies are
                    // separate literals, so an edit to one has to be made to the other to keep
                    // them identical.
                    FetchTrainingPrompts(0, ref sDataPrompts);

                    sDataVals = new string[14];
                    sDataVals[0] = "HIT";
                    sDataVals[1] = "TEST, HIT MIDDLENAME";
                    sDataVals[2] = "01/01/1979";
                    sDataVals[3] = "728592";
                    sDataVals[4] = "W";
                    sDataVals[5] = "223456789";
                    sDataVals[6] = "";
                    sDataVals[7] = "";
                    sDataVals[8] = "HIT (Wants/Warrants) : Complete";
                    sDataVals[9] = "";
                    sDataVals[10] = "";
                    // Same wants and registry report as selector 3's index 11.
                    sDataVals[11] = "1L01GA0330000.DWSX-00000018 NCIC1 20100628 15:45:53 20100628 15:45:53 1024000006" + Environment.NewLine + "1L0110240000062QWA " + Environment.NewLine + "GAGBI0064" + Environment.NewLine + Environment.NewLine + "***MESSAGE KEY QWA SEARCHES ALL NCIC PERSONS FILES WITHOUT LIMITATIONS." + Environment.NewLine +
"*** SEXUAL OFFENDER REGISTRY INFORMATION ***" + Environment.NewLine +
"THE SUBJECT IDENTIFIED IN THE FOLLOWING RECORD WITH NIC/728592" + Environment.NewLine +
"IS REGISTERED AS A CONVICTED SEXUAL OFFENDER.  DO NOT SEARCH, DETAIN, OR" + Environment.NewLine +
"ARREST BASED SOLELY ON THIS RECORD.  ADDITIONAL INFORMATION REGARDING" + Environment.NewLine +
"SUBJECT MAY BE AVAILABLE FROM THE INTERSTATE IDENTIFICATION INDEX." + Environment.NewLine +
Environment.NewLine +
"MKE/SEXUAL OFFENDER" + Environment.NewLine +
"ORI/FL03701Z6 NAM/SMITH,JOHNSON SEX/M RAC/W DOB/19790101" + Environment.NewLine +
"HGT/504 WGT/130 EYE/BR0 HAI/BR0 FBI/4554708" + Environment.NewLine +
"ORD/20100054 ERD/NONEXP SXP/N CRR/SEX ASSAULT" + Environment.NewLine +
"CON/19910224 OCA/2144" + Environment.NewLine +
"VLD/20060408" + Environment.NewLine +
"MIS/THE CURRENT STATUS F0R THIS SUBJECT IS DEP0RTED: F0R M0RE INF0RMATI0N," + Environment.NewLine +
"MIS/PLEASE C0NTACT THE FDLE SEXUAL 0FFENDER/PREDAT0R UNIT AT 1-888-357-7332" + Environment.NewLine +
"ADDRESS - X DEP0RTED T0 NICUARAGUA" + Environment.NewLine +
"          DEP0RTED, NG 00000" + Environment.NewLine +
"PHONE - 888 357-7332" + Environment.NewLine +
"ORI IS FL DEPT OF LAW ENFORCEMENT COMMAND CENTER 850 410-7000" + Environment.NewLine +
Environment.NewLine +
"***** END OF SEXUAL OFFENDER REGISTRY INFORMATION *****" + Environment.NewLine + Environment.NewLine + Environment.NewLine +
"MKE/WANTED PERSON" + Environment.NewLine +
"4 - NO EXTRADITION" + Environment.NewLine +
"ORI/GA0020200 NAM/SMITH, TEST SEX/M RAC/W POB/MX DOB/19790101" + Environment.NewLine +
"HGT/509 WGT/170 EYE/BR0 HAI/BLK FBI/456658781" + Environment.NewLine +
"FPC/D0PM0554488168713571 MNU/PI-GA894468714 SOC/2234566541" + Environment.NewLine +
"OLN/7285924 OLS/GA OLY/2003" + Environment.NewLine +
"OFF/PROB VIOLATION - SEE MIS" + Environment.NewLine +
"OOC/DRIVING UNDER INFLUENCE ALCOHOL" + Environment.NewLine +
"DOW/20031001 OCA/1584" + Environment.NewLine +
"WNO/1584" + Environment.NewLine +
"VLD/20100125" + Environment.NewLine +
"MIS/ADL CHRGS/DRIVING W SUS LIC X2/N0 LIC X2/LD MUSIC/PICKUP WITHIN 60 MILE" + Environment.NewLine +
"MIS/RADIUS/GA 0NLY" + Environment.NewLine +
"DNA/N" + Environment.NewLine +
"ORI IS WILLACOOCHEE PD 912 534-5991" + Environment.NewLine +
"DOB/19790101" + Environment.NewLine +
"AKA/TEST, GIL HIT" + Environment.NewLine +
"AKA/TEST,HIT GIL" + Environment.NewLine +
"AKA/GILTEST, HIT" + Environment.NewLine +
"AKA/TEST, GORGE GIL" + Environment.NewLine +
"MNU/AR-A1234567" + Environment.NewLine +
"MNU/PI-AZ987456321" + Environment.NewLine +
"MNU/AR-12554781" + Environment.NewLine +
"IMMED CONFIRM WARRANT AND EXTRADITION WITH ORI";
                    // As in the other local branches, indexes 12 and 13 hold the probation notice
                    // and the registry notice that follow the wants report.
                    sDataVals[12] = "1L01GA0330000.DWSX-00000014 DEPTCOR 20100628 15:00:11 20100628 15:00:11 1024000005" + Environment.NewLine + Environment.NewLine + "*** No current Probation or Parole Information for: " + Environment.NewLine + Environment.NewLine + "RE: NAME/TEST,HITIMAGE SEX/M RACE/W DOB/1965-06-07 SSN/ ";
                    sDataVals[13] = "1L01GA0330000.DWSX-00000013 SVO 20100628 15:00:10 20100628 15:00:10 1024000005" + Environment.NewLine + Environment.NewLine + "THE FOLLOWING GEORGIA SEX OFFENDER RECORD PERTAINS TO:               " + Environment.NewLine +
                    " ORI/GAGBI0064  NAM/TEST,HITIMAGE                   SEX/M  RAC/W  DOB/19650607" + Environment.NewLine +
                    " SRN/          FBI/           SOC/         " + Environment.NewLine +
     Environment.NewLine +
    " *** SEX OFFENDER RECORD NOT ON FILE ***             " + Environment.NewLine +
    "******************************** END OF RECORD ********************************";

                }
                else  // RISC
                {
                    // Identical to selector 1: same 8 labels and same values. They are duplicated
                    // rather than shared, so the two copies can drift apart if only one is edited.
                    FetchTrainingPrompts(1, ref sDataPrompts);
                    sDataVals = new string[8];

                    sDataVals[0] = "HIT";
                    sDataVals[1] = "123456789";
                    sDataVals[2] = "";
                    sDataVals[3] = "GA";
                    sDataVals[4] = "RISC_WANTS_AND_WARRANTS";
                    sDataVals[5] = "This response is based on a search of only the repository for individuals of special concern and does not preclude a record from existing in other biometric or name based repositories.  Users are permitted to rely on the RISC response in conjunction with other law enforcement tools but shall not rely solely on the RISC response for additional law enforcement action.";

                    // Same report text as selector 1's index 6, including its spacing lines.
                    sDataVals[6] =
                                    Environment.NewLine +
      "                   UNITED STATES DEPARTMENT OF JUSTICE" +
                                    Environment.NewLine +
      "                     FEDERAL BUREAU OF INVESTIGATION" +
                                    Environment.NewLine +
      "              CRIMINAL JUSTICE INFORMATION SERVICES DIVISION" +
                                    Environment.NewLine +
      "                           CLARKSBURG, WV  26306" +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "GAGBI2800                                       ICN E2015129000000297250" +
                                    Environment.NewLine +
      "THE FOLLOWING RESPONSE FOR FBI NO. 123456789 DOES NOT REFLECT DATA" +
                                    Environment.NewLine +
      "MAINTAINED BY STATE(S) LISTED BELOW, TO OBTAIN A RESPONSE CONTAINING" +
                                    Environment.NewLine +
      "ALL THE DISSEMINABLE DATA, SUBMIT A CRIMINAL TEN-PRINT REQUEST." +
                                    Environment.NewLine +
                                    Environment.NewLine +
      " NJ" +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "                   UNITED STATES DEPARTMENT OF JUSTICE" +
                                    Environment.NewLine +
      "                     FEDERAL BUREAU OF INVESTIGATION" +
                                    Environment.NewLine +
      "              CRIMINAL JUSTICE INFORMATION SERVICES DIVISION" +
                                    Environment.NewLine +
      "                           CLARKSBURG, WV  26306" +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "GAGBI2800                                       ICN E2015129000000297250" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "BECAUSE ADDITIONS OR DELETIONS MAY BE MADE AT ANY TIME, A NEW COPY" +
                                    Environment.NewLine +
      "SHOULD BE REQUESTED WHEN NEEDED FOR SUBSEQUENT USE." +
                                    Environment.NewLine +
      "                     - FBI IDENTIFICATION RECORD -" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "WHEN EXPLANATION OF A CHARGE OR DISPOSITION IS NEEDED, COMMUNICATE" +
                                    Environment.NewLine +
      "DIRECTLY WITH THE AGENCY THAT FURNISHED THE DATA TO THE FBI." +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "                            ****NOTICE****" +
                                    Environment.NewLine +
      "                     SUBJECT OF RECORD IS WANTED" +
                                    Environment.NewLine +
      "                SEE END OF RECORD FOR MORE INFORMATION" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "NAME                                  FBI NO.        DATE REQUESTED" +
                                    Environment.NewLine +
      "TESTHIT,TESTING                          123456789      2015/05/09" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "SEX  RACE  BIRTH DATE  HEIGHT  WEIGHT  EYES  HAIR" +
                                    Environment.NewLine +
      "M    B     1979/01/01  507     145     BRO   BLK   " +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "BIRTH PLACE" +
                                    Environment.NewLine +
      "NEW YORK                                " +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "PATTERN CLASS                    CITIZENSHIP" +
                                    Environment.NewLine +
      "                                 UNITED STATES" +
                                    Environment.NewLine +
      "   AU                         " +
                                    Environment.NewLine +
      "                              " +
                                    Environment.NewLine +
      "                              " +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "1-ARRESTED OR RECEIVED 2010/05/12  SID- SID456789" +
                                    Environment.NewLine +
      "   AGENCY-POLICE DEPARTMENT LAKE CITY (SC0210200)" +
                                    Environment.NewLine +
      "     AGENCY CASE-10-00616" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "   FINGERPRINT INFORMATION" +
                                    Environment.NewLine +
      "     BSI/2000164469862" +
                                    Environment.NewLine +
      "     PRINT DATE/2010/05/12" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "     NAME USED-TESTHIT,WALLY" +
                                    Environment.NewLine +
      "     CHARGE 1-PEDESTRIAN ON CONTROLLED ACCESS HIGHWAY" +
                                    Environment.NewLine +
      "     CHARGE 2-PUBLIC DISORDERLY CONDUCT" +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "END OF PART 1 - PART 2 TO FOLLOW" +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "                   UNITED STATES DEPARTMENT OF JUSTICE" +
                                    Environment.NewLine +
      "                     FEDERAL BUREAU OF INVESTIGATION" +
                                    Environment.NewLine +
      "              CRIMINAL JUSTICE INFORMATION SERVICES DIVISION" +
                                    Environment.NewLine +
      "                           CLARKSBURG, WV  26306" +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "GAGBI2800                                       ICN E2015129000000297250" +
                                    Environment.NewLine +
      "PART 2" +
                                    Environment.NewLine +
      "                  - FBI IDENTIFICATION RECORD - FBI NO.-123456789" +
                                    Environment.NewLine +
      "2-ARRESTED OR RECEIVED 2014/04/08  SID- SID456789" +
                                    Environment.NewLine +
      "   AGENCY-POLICE DEPARTMENT EUFAULA (AL0060100)" +
                                    Environment.NewLine +
      "     AGENCY CASE-TESTCASE" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "   FINGERPRINT INFORMATION" +
                                    Environment.NewLine +
      "     BSI/2000205317874" +
                                    Environment.NewLine +
      "     PRINT DATE/2014/04/08" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "     NAME USED-TESTHIT,WALLY" +
                                    Environment.NewLine +
      "     CHARGE 1-3562MARIJUANA POSSESS-P.O.M. 2ND" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -" +
                                    Environment.NewLine +
      "*           WANTED                                                    *" +
                                    Environment.NewLine +
      "*                                                                     *" +
                                    Environment.NewLine +
      "*  CONFIRM THAT WARRANT IS STILL OUTSTANDING                          *" +
                                    Environment.NewLine +
      "*                                                                     *" +
                                    Environment.NewLine +
      "*  AGENCY-SHERIFF'S OFFICE LAWRENCEVILLE (GA0670002)                  *" +
                                    Environment.NewLine +
      "*  WANTED-NCIC #W481268670                                            *" +
                                    Environment.NewLine +
      "*  TESTHIT,WALLY                                                 *" +
                                    Environment.NewLine +
      "*  TESTING (FREE TEXT)                                                *" +
                                    Environment.NewLine +
      "*  CASE #14W-10629                                                    *" +
                                    Environment.NewLine +
      "*  DATE OF WARRANT 06/26/2014                                         *" +
                                    Environment.NewLine +
      "*  NOTIFY GA0670002 SHERIFF'S OFFICE LAWRENCEVILLE GA                 *" +
                                    Environment.NewLine +
      "- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -" +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "RECORD UPDATED 2015/01/06" +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "ALL ARREST ENTRIES CONTAINED IN THIS FBI RECORD ARE BASED ON" +
                                    Environment.NewLine +
      "FINGERPRINT COMPARISONS AND PERTAIN TO THE SAME INDIVIDUAL." +
                                    Environment.NewLine +
                                    Environment.NewLine +
      "THE USE OF THIS RECORD IS REGULATED BY LAW.  IT IS PROVIDED FOR OFFICIAL" +
                                    Environment.NewLine +
      "USE ONLY AND MAY BE USED ONLY FOR THE PURPOSE REQUESTED.";
                    // Same bracketed extra-info string as selector 1's index 7.
                    sDataVals[7] = "[[OFF=TESTING][ORI=GA0123456]]";
                }
            }
        }



        /// <summary>
        /// Allocates a new label array and assigns it through ref, so any array the caller passed
        /// is replaced, not filled in. Each label ends with a colon so it can be shown directly
        /// beside its value.
        /// </summary>
        private static void FetchTrainingPrompts(int iRISC, ref string[] sDataPrompts)
        {
            // Only the exact value 1 selects the 8 short labels. Every other value, 0 included,
            // gives the 14 local labels; FetchTrainingHit passes only 0 or 1.
            if (iRISC == 1)
            {
                sDataPrompts = new string[8];
                sDataPrompts[0] = "RISC Result:";
                sDataPrompts[1] = "FBI Number:";
                sDataPrompts[2] = "OCA:";
                sDataPrompts[3] = "POB:";
                sDataPrompts[4] = "Action:";
                sDataPrompts[5] = "Response Caveat:";
                sDataPrompts[6] = "Rap Sheet:";
                sDataPrompts[7] = "Additional Info:";
            }
            else
            {
                // The 14 local labels. Indexes 11 to 13 head the three multi-line reports that
                // FetchTrainingHit places at the same positions.
                sDataPrompts = new string[14];
                sDataPrompts[0] = "Local Result:";
                sDataPrompts[1] = "Name:";
                sDataPrompts[2] = "DOB:";
                sDataPrompts[3] = "SID:";
                sDataPrompts[4] = "Race:";
                sDataPrompts[5] = "SSN:";
                sDataPrompts[6] = "Driver License:";
                sDataPrompts[7] = "DL State:";
                sDataPrompts[8] = "NCIC Status:";
                sDataPrompts[9] = "Contributor:";
                sDataPrompts[10] = "OCA:";
                sDataPrompts[11] = "Wants/Warrants:";
                sDataPrompts[12] = "Parole/Probation:";
                sDataPrompts[13] = "Sex Offender:";
            }


        }

        /// <summary>
        /// Builds a new AppPreferences on the given context on every call and returns the name it
        /// reports. Each call therefore creates its own preferences object rather than reusing one.
        /// </summary>
        public static string getAppName(Context oContext)
        {
            AppPreferences oPrefs = new AppPreferences(oContext);
            return (oPrefs.getAppName());
        }

        /// <summary>
        /// GC.Collect(1) collects generations 0 and 1 only, leaving older objects for a later full
        /// collection. The call blocks the calling thread while the collection runs.
        /// </summary>
        public static void doGC()
        {
            // Forcing a GC collection because we've hit the GC 200 collections per second?
            System.GC.Collect(1);
        }

        /// <summary>
        /// All debug output goes through one fixed tag, so filtering logcat by that tag shows every
        /// message sent here. Log.Debug writes at debug priority.
        /// </summary>
        public static void logMsg(string sMsg)
        {
            Log.Debug(Constants.LOG, sMsg);
        }

        /// <summary>
        /// Check for network connection
        /// </summary>
        /// <returns></returns>
        public static bool IsNetworkConnected(Context oContext)
        {
            // Checks only the default network. ActiveNetworkInfo is null when no network is
            // active, and the null test stops the IsConnected read from throwing. A network that
            // is still connecting counts as false.
            bool bResult = false;
            ConnectivityManager connectivityManager = (ConnectivityManager)oContext.GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            bResult = activeNetworkInfo != null && activeNetworkInfo.IsConnected;
            return bResult;
        }

        public static bool IsWifiConnected(Context oContext)
        {
            bool bResult = false;
            // Asks for the Wi-Fi network specifically, whether or not it is the active one. This
            // can be true while IsNetworkConnected reports on a different default network. Both
            // checks need the network-state permission.
            ConnectivityManager connectivityManager = (ConnectivityManager)oContext.GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetworkInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Wifi);
            bResult = activeNetworkInfo != null && activeNetworkInfo.IsConnected;
            return bResult;
        }

        /// <summary>
        /// Check for external power
        /// </summary>
        /// <returns></returns>
        public static bool IsCharging()
        {
            // Reads the battery state without a real receiver. Registering a null receiver for the
            // battery-changed action returns the last sticky broadcast, so the call answers at
            // once instead of waiting for an event.
            try
            {
                using (IntentFilter iFilter = new IntentFilter(Intent.ActionBatteryChanged))
                {
                    // Uses the application context, so the check needs no activity or context
                    // argument from the caller.
                    using (Intent intent = Android.App.Application.Context.RegisterReceiver(null, iFilter))
                    {
                        int status = intent.GetIntExtra(BatteryManager.ExtraStatus, -1);
                        bool isCharging = status == (int)BatteryStatus.Charging || status == (int)BatteryStatus.Full;

                        // The plugged extra is 0 when running on battery and -1 when missing.
                        // Neither matches a charger type, so both lead to a false result.
                        int chargePlug = intent.GetIntExtra(BatteryManager.ExtraPlugged, -1);
                        bool usbCharge = chargePlug == (int)BatteryPlugged.Usb;
                        bool acCharge = chargePlug == (int)BatteryPlugged.Ac;
                        bool wirelessCharge = false;
                        // This is a new definition for older SDKs. Add below to get this to compile.
                        // <uses-sdk android:targetSdkVersion="17" android:minSdkVersion="17" />
                        wirelessCharge = chargePlug == (int)BatteryPlugged.Wireless;
                        // Only the plug type decides the result. A full battery still on a charger
                        // returns true, and any plug value other than USB, AC or wireless returns
                        // false.
                        isCharging = usbCharge || acCharge || wirelessCharge ? true : false;
                        if (isCharging == false)
                        {
                            return (false);
                        }
                        else
                        {
                            if (usbCharge == true)
                            {
                                return (true);
                            }
                            else if (acCharge == true)
                            {
                                return (true);
                            }
                            else if (wirelessCharge == true)
                            {
                                return (true);
                            }
                            else
                            {
                                // Error state
                                return (false);
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Make phone vibrate for N milliseconds
        /// </summary>
        /// <param name="oContext"></param>
        /// <param name="lMilliseconds"></param>
        public static void doVibrate(Context oContext, long lMilliseconds)
        {
            try
            {
                // Vibrate(long) runs for the given number of milliseconds; for example, 500 gives
                // half a second. The call needs the vibrate permission. Any exception, including a
                // missing vibrator service, is swallowed, so the vibration simply does not happen.
                Vibrator v = (Vibrator)oContext.GetSystemService(Context.VibratorService);
                v.Vibrate(lMilliseconds);
            }
            catch (Exception)
            {
                // Suppressing exceptions while we figure out why they happen on some phones.
            }
        }

        public static void doNotificationSound(Context oContext)
        {
            try
            {
                // Enable for sound notification
                // http://developer.android.com/guide/topics/ui/notifiers/notifications.html
                // Play a sound when a notification is presented
                Android.Net.Uri notificationUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                // Looks up the user's default notification sound and plays it once. Play returns
                // immediately, so the sound continues after this method returns. Any failure in
                // the lookup or in playback is caught and nothing plays.
                Android.Media.Ringtone oNotification = RingtoneManager.GetRingtone(oContext, notificationUri);
                oNotification.Play();
            }
            catch (Exception)
            {
                // Suppressing exceptions while we figure out why they happen on some phones.
            }
        }
        /// <summary>
        /// Generate a beep sound.
        /// </summary>
        /// <param name="oContext"></param>
        public static void doBeepSound(Context oContext)
        {
            // Builds one second of a sine tone at 8000 samples per second as 16-bit mono PCM with
            // the low byte first. It plays the tone through an AudioTrack in static mode, which
            // takes all its audio in one Write before Play.
            try
            {
                int duration = 1; // seconds
                int sampleRate = 8000;
                // 8000 samples for one second. The byte buffer is twice that size, 16000 bytes,
                // because each 16-bit sample takes two bytes.
                int numSamples = duration * sampleRate;
                double[] sample = new double[numSamples];
                // Tone frequency in hertz. At 8000 samples per second, a higher value means fewer
                // samples per cycle.
                int freqOfTone = 880;
                byte[] generatedSnd = new byte[2 * numSamples];

                for (int i = 0; i < numSamples; i++)
                {
                    // The sine argument completes one cycle every sampleRate / freqOfTone samples.
                    // Both operands are ints, so that divisor is an integer sample count. Each
                    // value lies between -1 and 1, the range the scaling below expects.
                    sample[i] = Math.Sin(2 * Math.PI * i / (sampleRate / freqOfTone));
                }

                // convert to 16 bit pcm sound array
                // assumes the sample buffer is normalised.
                int idx = 0;

                // Worked example: a sample of 0.5 scales to 16383 (0x3FFF) and is stored as bytes
                // 0xFF then 0x3F. A sample of -1.0 scales to -32767 (0x8001) and is stored as 0x01
                // then 0x80.
                foreach (double dVal in sample)
                {
                    // scale to maximum amplitude
                    short val = (short)(dVal * 32767);
                    // in 16 bit wav PCM, first byte is the low order byte
                    generatedSnd[idx++] = (byte)(val & 0x00ff);
                    // Masking with 0xff00 before shifting takes the high byte of the
                    // two's-complement value, so negative samples keep their sign bit in the
                    // second byte.
                    generatedSnd[idx++] = (byte)((val & 0xff00) >> 8);
                }

                // Static mode plays from a buffer filled up front, so Write has to come before
                // Play. Using the Music stream makes the beep follow the media volume rather than
                // the ringer volume.
                AudioTrack audioTrack = new AudioTrack(
                    Android.Media.Stream.Music, sampleRate,
                    ChannelOut.Mono, Android.Media.Encoding.Pcm16bit, generatedSnd.Length,
                    AudioTrackMode.Static);

                audioTrack.Write(generatedSnd, 0, generatedSnd.Length);
                // Play returns at once and the tone plays in the background; the track is released
                // once its last sample has played. Any exception while building or playing the tone
                // is discarded, so a failed beep is silent.
                audioTrack.SetNotificationMarkerPosition(numSamples);
                audioTrack.MarkerReached += (sender, e) => audioTrack.Release();
                audioTrack.Play();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Make a little message in the UI thread
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_duration"></param>
        public static void makeToast(Activity oActivity, string _text, ToastLength _duration)
        {
            // Text that is null, empty or only whitespace produces no toast, so callers can pass
            // optional messages without checking them first.
            if (!string.IsNullOrEmpty(_text) && !string.IsNullOrWhiteSpace(_text))
            {
                // The toast is created inside RunOnUiThread, so this can be called from a worker
                // thread. It uses the application context rather than the activity.
                oActivity.RunOnUiThread(() => Toast.MakeText(oActivity.ApplicationContext, _text, _duration).Show());
            }
        }

        /// <summary>
        /// msg is a composite format string filled from args; for example, ("Error", "Code {0}", 7)
        /// shows "Code 7". Literal braces in msg must be doubled, or string.Format throws before
        /// any dialog appears. Unlike makeToast, this does not switch threads, so it has to be
        /// called on the UI thread.
        /// </summary>
        public static void makeAlert(Activity a, string title, string msg, params object[] args)
        {
            global::Android.App.AlertDialog.Builder alert = new global::Android.App.AlertDialog.Builder(a);
            alert.SetMessage(string.Format(msg, args));
            alert.SetTitle(title);
            // The OK handler returns without doing anything. Pressing the button dismisses the
            // dialog by itself, so no result reaches the caller.
            alert.SetPositiveButton("OK", (senderAlert, args0) =>
            {
                return;
            });
            // Cancelable, so the Back key also closes the dialog, again with no callback to the
            // caller.
            alert.SetCancelable(true);
            alert.Create().Show();
        }

        /// <summary>
        /// Same dialog as the Activity overload, but it accepts any Context. Showing a dialog needs
        /// a context that can host a window, such as an activity.
        /// </summary>
        public static void makeAlert(Context a, string title, string msg, params object[] args)
        {
            global::Android.App.AlertDialog.Builder alert = new global::Android.App.AlertDialog.Builder(a);
            alert.SetMessage(string.Format(msg, args));
            alert.SetTitle(title);
            alert.SetPositiveButton("OK", (senderAlert, args0) =>
            {
                return;
            });
            alert.SetCancelable(true);
            alert.Create().Show();
        }

        public static void showKeyboard(Activity oActivity, View pView)
        {
            // Focus is requested first so the soft keyboard attaches to this view. Without focus,
            // the show request has no input target.
            pView.RequestFocus();

            Android.Views.InputMethods.InputMethodManager imm = oActivity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            // Both calls pass the Forced flag, which keeps the keyboard up until it is hidden
            // explicitly, for example by hideKeyboard.
            imm.ShowSoftInput(pView, Android.Views.InputMethods.ShowFlags.Forced);
            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
		}

        public static void hideKeyboard(Activity oActivity, View pView)
        {
			Android.Views.InputMethods.InputMethodManager imm = oActivity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            // Hides the keyboard for the window that pView belongs to, so any view attached to
            // that window works here. Flag 0 also hides a keyboard that was shown with the Forced
            // flag.
            imm.HideSoftInputFromWindow(pView.WindowToken, 0);
        }

        /// <summary>
        /// Writes data to the path, creating the file or replacing the contents of an existing one,
        /// and returns 0 on success or 1 on failure. sError is written only on failure and keeps
        /// any earlier value on success. Callers should therefore test the return code rather than
        /// the string.
        /// </summary>
        public static int writeFile(String fileName, byte[] data, ref string sError)
        {
            Java.IO.FileOutputStream stream = null;
            try
            {
                // Uses the Java FileOutputStream directly, so the parent folder must already exist
                // and be writable by the app; no folders are created here.
                stream = new Java.IO.FileOutputStream(fileName);
                stream.Write(data);
                stream.Close();
                stream.Dispose();
                stream = null;
            }
            catch (Exception ioe)
            {
                // Only the exception message is kept, prefixed with the method name so the caller
                // can tell which helper failed.
                sError = "Error (writeFile): " + ioe.Message;
                return (1);
            }
            finally
            {
                // Still open only when the write failed.
                if (stream != null)
                    stream.Close();
            }
            return (0);
        }

        /// <summary>
        /// Reads a whole file into a new array assigned to data and returns 0, or returns 1 with
        /// sError set. If the open or the size check fails, data keeps the caller's value. If the
        /// read itself fails, data already refers to the new, partly filled array, so callers
        /// should rely on the return code. The finally block closes the file even when the size
        /// check or the read throws.
        /// </summary>
        public static int readFile(String sFileName, ref byte[] data, ref string sError)
        {
            try
            {
                Java.IO.File file = new Java.IO.File(sFileName);
                // Opened in read-only mode "r", so a missing file fails here and no file is
                // created.
                Java.IO.RandomAccessFile f = new Java.IO.RandomAccessFile(file, "r");
                try
                {
                    //Get and check length
                    long longlength = f.Length();
                    // Narrowing to int and comparing back catches files too large for one array. A
                    // file of 3,000,000,000 bytes casts to -1,294,967,296, the two values differ,
                    // and the thrown IOException becomes return code 1.
                    int length = (int)longlength;
                    if (length != longlength)
                        throw new Java.IO.IOException("File size >= 2 GB");
                    //Read file and return data
                    data = new byte[length];
                    // ReadFully keeps reading until the array is full and throws if the file ends
                    // early, so a short read is reported as a failure.
                    f.ReadFully(data);
                }
                finally
                {
                    f.Close();
                }
                file.Dispose();
                file = null;
            }
            catch (Exception ioe)
            {
                sError = "Error (readFile): " + ioe.Message;
                return (1);
            }
            return (0);
        }

        /// <summary>
        /// Retrieve a binary file from the project Assets folder.
        /// </summary>
        /// <param name="oActivity"></param>
        /// <param name="sAssetName"></param>
        /// <param name="data"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public static int readAsset(Activity oActivity, String sAssetName, ref byte[] data, ref string sError)
        {
            try
            {
                // Copies the asset through a 16 KB buffer into a MemoryStream, so no total length
                // is needed up front. A 40 KB asset is read in chunks of 16, 16 and 8 KB; then
                // Read returns 0 and the loop ends.
                byte[] buffer = new byte[16 * 1024];

                Android.Content.Res.AssetManager assets = oActivity.Assets;
                // Both streams sit in using blocks, so the asset stream and the memory stream are
                // closed even when a read throws.
                using (System.IO.Stream stream = assets.Open(sAssetName))
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        int read;
                        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, read);
                        }
                        // data is assigned only after the whole asset is copied, so on failure it
                        // keeps the caller's value and sError carries the message with return code
                        // 1. The asset name is a path relative to the Assets folder.
                        data = ms.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                // Same prefixed-message convention as writeFile and readFile.
                sError = "Error (readAsset): " + ex.Message;
                return (1);
            }
            return (0);
        }


        /// <summary>
        /// Finger numbers 1 to 5 are the right hand from thumb to little finger, 6 to 10 the left
        /// hand, 11 the left slap and 14 the right slap. 12, 13 and any other number give
        /// "Unknown". The four label methods share this numbering and must stay in step:
        /// getFingerNumberByLabel(getFingerLabel(n)) returns n for every mapped number and 0 for an
        /// unmapped one.
        /// </summary>
        public static string getFingerLabel(int iFinger)
        {
            string sRet = "Unknown";

            switch (iFinger)
            {
                case 1:
                    sRet = "Right Thumb";
                    break;
                case 2:
                    sRet = "Right Index";
                    break;
                case 3:
                    sRet = "Right Middle";
                    break;
                case 4:
                    sRet = "Right Ring";
                    break;
                case 5:
                    sRet = "Right Little";
                    break;
                case 6:
                    sRet = "Left Thumb";
                    break;
                case 7:
                    sRet = "Left Index";
                    break;
                case 8:
                    sRet = "Left Middle";
                    break;
                case 9:
                    sRet = "Left Ring";
                    break;
                case 10:
                    sRet = "Left Little";
                    break;
                case 11:
                    sRet = "Left Slap";
                    break;
                case 14:
                    sRet = "Right Slap";
                    break;
            }
            return (sRet);
        }

        /// <summary>
        /// Two-letter form of the same numbering: the hand letter, then the finger letter, with S
        /// for slap. For example, 7 gives "LI" and 14 gives "RS". Unmapped numbers give "XX", which
        /// the reverse lookup turns into 0.
        /// </summary>
        public static string getFingerLabelTwoCharacter(int iFinger)
        {
            string sRet = "XX";

            switch (iFinger)
            {
                case 1:
                    sRet = "RT";
                    break;
                case 2:
                    sRet = "RI";
                    break;
                case 3:
                    sRet = "RM";
                    break;
                case 4:
                    sRet = "RR";
                    break;
                case 5:
                    sRet = "RL";
                    break;
                case 6:
                    sRet = "LT";
                    break;
                case 7:
                    sRet = "LI";
                    break;
                case 8:
                    sRet = "LM";
                    break;
                case 9:
                    sRet = "LR";
                    break;
                case 10:
                    sRet = "LL";
                    break;
                case 11:
                    sRet = "LS";
                    break;
                case 14:
                    sRet = "RS";
                    break;

            }
            return (sRet);
        }

        /// <summary>
        /// Reverse of getFingerLabelTwoCharacter. Matching is exact and case-sensitive, so "ri" or
        /// "RI " returns 0. A null string matches no case and also returns 0, which is not a finger
        /// number and serves as the not-found value.
        /// </summary>
        public static int getFingerNumberByLabelTwoCharacter(string sFinger)
        {
            int iRet = 0;

            switch (sFinger)
            {
                case "RT":
                    iRet = 1;
                    break;
                case "RI":
                    iRet = 2;
                    break;
                case "RM":
                    iRet = 3;
                    break;
                case "RR":
                    iRet = 4;
                    break;
                case "RL":
                    iRet = 5;
                    break;
                case "LT":
                    iRet = 6;
                    break;
                case "LI":
                    iRet = 7;
                    break;
                case "LM":
                    iRet = 8;
                    break;
                case "LR":
                    iRet = 9;
                    break;
                case "LL":
                    iRet = 10;
                    break;
                case "LS":
                    iRet = 11;
                    break;
                case "RS":
                    iRet = 14;
                    break;

            }
            return (iRet);
        }

        /// <summary>
        /// Reverse of getFingerLabel, with the same exact, case-sensitive matching. "Left Slap"
        /// gives 11, while "Unknown" or any other text gives 0.
        /// </summary>
        public static int getFingerNumberByLabel(string sFinger)
        {
            int iRet = 0;

            switch (sFinger)
            {
                case "Right Thumb":
                    iRet = 1;
                    break;
                case "Right Index":
                    iRet = 2;
                    break;
                case "Right Middle":
                    iRet = 3;
                    break;
                case "Right Ring":
                    iRet = 4;
                    break;
                case "Right Little":
                    iRet = 5;
                    break;
                case "Left Thumb":
                    iRet = 6;
                    break;
                case "Left Index":
                    iRet = 7;
                    break;
                case "Left Middle":
                    iRet = 8;
                    break;
                case "Left Ring":
                    iRet = 9;
                    break;
                case "Left Little":
                    iRet = 10;
                    break;
                case "Left Slap":
                    iRet = 11;
                    break;
                case "Right Slap":
                    iRet = 14;
                    break;

            }
            return (iRet);
        }

        /// <summary>
        /// Looks the view up by resource id and delegates. An id not in the current layout gives
        /// null, which the View overload treats as a silent no-op.
        /// </summary>
        public static void setText(Activity oActivity, int iId, string sText)
        {
            View pView = oActivity.FindViewById(iId);
            setText(oActivity, pView, sText);
        }

        /// <summary>
        /// Sets the text of a TextView, EditText, TextSwitcher or Button. Types are compared
        /// exactly, so a subclass of these widgets matches no branch and is left unchanged.
        /// </summary>
        public static void setText(Activity oActivity, View v, string sText)
        {
            if (v == null)
            {
                return;
            }
            // A null Handler means the view is not attached to a window, so it is changed at once
            // on the calling thread. An attached view is updated through RunOnUiThread, which runs
            // at once when already on the UI thread and otherwise posts the change to run later.
            if (v.Handler == null)
            {
                // EditText and Button are set through the TextView cast because both derive from
                // TextView. TextSwitcher is not a TextView and uses its own SetText, which puts
                // the text in its next child and switches to it.
                if (v.GetType() == typeof(TextView))
                    ((TextView)v).SetText(sText, TextView.BufferType.Normal);
                else if (v.GetType() == typeof(EditText))
                    ((TextView)v).SetText(sText, TextView.BufferType.Normal);
                else if (v.GetType() == typeof(TextSwitcher))
                    ((TextSwitcher)(v)).SetText(sText);
                else if (v.GetType() == typeof(Button))
                    ((TextView)v).SetText(sText, TextView.BufferType.Normal);
            }
            else
            {
                // A posted update runs later, so a worker thread that reads the view right after
                // this call may still see the old text.
                if (v.GetType() == typeof(TextView))
                    oActivity.RunOnUiThread(() => ((TextView)v).SetText(sText, TextView.BufferType.Normal));
                else if (v.GetType() == typeof(EditText))
                    oActivity.RunOnUiThread(() => ((TextView)v).SetText(sText, TextView.BufferType.Normal));
                else if (v.GetType() == typeof(TextSwitcher))
                    oActivity.RunOnUiThread(() => ((TextSwitcher)(v)).SetText(sText));
                else if (v.GetType() == typeof(Button))
                    oActivity.RunOnUiThread(() => ((TextView)v).SetText(sText, TextView.BufferType.Normal));
            }
        }

        /// <summary>
        /// Same attached-or-not rule as setText: a detached view is changed directly, an attached
        /// one through RunOnUiThread.
        /// </summary>
        public static void setEnabled(Activity oActivity, View v, bool bEnabled)
        {
            if (v == null) {
                return;
            }
            if (v.Handler == null) {
                v.Enabled = bEnabled;
            } else {
                oActivity.RunOnUiThread(() => v.Enabled = bEnabled);
            }
        }

        /// <summary>
        /// Resolves the id, then delegates. An id not in the current layout gives null and the call
        /// does nothing.
        /// </summary>
        public static void setEnabled(Activity oActivity, int iId, bool bEnabled)
        {
            View pView = oActivity.FindViewById(iId);
            setEnabled(oActivity, pView, bEnabled);
        }

        public static void setVisible(Activity oActivity, View v, bool bVisible)
        {
            if (v == null) {
                return;
            }
            if (v.Handler == null) {
                // false maps to Gone, not Invisible, so a hidden view also gives up its layout
                // space and the views around it move. true restores Visible.
                v.Visibility = (bVisible) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            } else {
                oActivity.RunOnUiThread(() => v.Visibility = (bVisible) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone);
            }
        }

        public static void setVisible(Activity oActivity, int iId, bool bVisible)
        {
            View pView = oActivity.FindViewById(iId);
            setVisible(oActivity, pView, bVisible);
        }

        public static void setProgress(Activity oActivity, View v, int iProgress)
        {
            if (v == null) {
                return;
            }
            // The view is cast to ProgressBar, so passing any other kind of view fails at the
            // cast. Values outside the bar's range are kept between 0 and the bar's maximum by
            // ProgressBar itself.
            if (v.Handler == null) {
                ((ProgressBar)v).Progress = iProgress;
            } else {
                oActivity.RunOnUiThread(() => ((ProgressBar)v).Progress = iProgress);
            }
        }

        public static void setProgress(Activity oActivity, int iId, int iProgress)
        {
            View pView = oActivity.FindViewById(iId);
            setProgress(oActivity, pView, iProgress);
        }

        public static void setBitmap(Activity oActivity, ImageView iv, Bitmap oBitmap)
        {
            if (iv == null) {
                return;
            }
            // A null bitmap clears the image. The threading follows the same attached-or-not rule
            // as setText.
            if (iv.Handler == null) {
                iv.SetImageBitmap(oBitmap);
            } else {
                oActivity.RunOnUiThread(() => iv.SetImageBitmap(oBitmap));
            }
        }

        public static void setBitmap(Activity oActivity, int iId, Bitmap oBitmap)
        {
            // The id is expected to name an ImageView. A missing id yields null, and the overload
            // below then returns without doing anything.
            ImageView iv = (ImageView)oActivity.FindViewById(iId);
            setBitmap(oActivity, iv, oBitmap);
        }

        /// <summary>
        /// Releases memory when a view/activity changes
        /// </summary>
        /// <param name="v"></param>
        public static void unbindDrawables(Android.Views.View v)
        {
            // Clean up views

            // Remove drawable
            if (v.Background != null)
                v.Background.SetCallback(null);

            // Get rid of image
            if (v is ImageView)
            {
                ((ImageView)v).SetImageBitmap(null);
            }
            else if (v is ViewGroup)
            {
                // Recursive
                for (int i = 0; i < ((ViewGroup)v).ChildCount; i++)
                {
                    // Children are handled before the group's own views are removed, so each child
                    // is visited while the group still holds it; removing first would leave
                    // ChildCount at 0. GC.Collect(1) runs at the end of every call, including each
                    // recursive one, so one collection happens per view visited.
                    unbindDrawables(((ViewGroup)v).GetChildAt(i));
                }
                // RemoveAllViews is skipped for an AdapterView (a ListView, say), because that class
                // manages its own children and rejects removal calls.
                if (!(v is AdapterView))
                    ((ViewGroup)v).RemoveAllViews();
            }
            // Call garbage collector
            System.GC.Collect(1);
        }

        /// <summary>
        /// Tries four sources in turn and keeps the first value that is not empty: the DeviceId
        /// property, GetDeviceId for slot 0, GetDeviceId for slot 1, then the build serial. Each
        /// telephony attempt swallows its exception, so a missing permission or a device without
        /// telephony falls through to the next step instead of failing.
        /// </summary>
        public static string getTelephonyDeviceId(Context oContext)
        {
            string sDeviceId = string.Empty;
            try
            {
                var telephonyManager = (Android.Telephony.TelephonyManager)oContext.GetSystemService(Context.TelephonyService);
                sDeviceId = telephonyManager.DeviceId;
            }
            catch (Exception oEx)
            {
                // Try plan B
            }
            // Both null and empty count as no result, so an empty id from one source still moves
            // on to the next.
            if (string.IsNullOrEmpty(sDeviceId))
            {
                try
                {
                    var telephonyManager = (Android.Telephony.TelephonyManager)oContext.GetSystemService(Context.TelephonyService);
                    // GetDeviceId with a slot index covers devices with more than one SIM slot,
                    // trying slot 0 and then slot 1. Each call has its own try block, so a failure
                    // in one slot still lets the next run.
                    sDeviceId = telephonyManager.GetDeviceId(0);
                }
                catch (Exception oEx2)
                {
                    // Try plan C
                }
            }
            if (string.IsNullOrEmpty(sDeviceId))
            {
                try
                {
                    var telephonyManager = (Android.Telephony.TelephonyManager)oContext.GetSystemService(Context.TelephonyService);
                    sDeviceId = telephonyManager.GetDeviceId(1);
                }
                catch (Exception oEx3)
                {
                    // Try plan D
                }
            }
            // The serial is the last resort and is returned as is. Unlike the telephony calls, it
            // is not read inside a try block.
            if (string.IsNullOrEmpty(sDeviceId))
            {
                // Use the hardware serial number
                sDeviceId = global::Android.OS.Build.Serial;
            }
            return (sDeviceId);
        } // Close getTelephonyDeviceId

        public static string getTelephonySimSerialNumber(Context oContext)
        {
            try
            {
                // Returns the SIM serial, or string.Empty if the lookup throws, for example
                // without permission to read phone state. Callers must treat an empty result as
                // having no value.
                var telephonyManager = (Android.Telephony.TelephonyManager)oContext.GetSystemService(Context.TelephonyService);
                return (telephonyManager.SimSerialNumber);
            }
            catch (Exception oEx)
            {
                return (string.Empty);
            }
        } // Close getTelephonySimSerialNumber
    } // Close Class Common
} // Close Namespace
