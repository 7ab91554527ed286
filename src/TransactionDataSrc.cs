/*
 * Stores transactions in the SQLite table defined by TransactionDBHelper and turns them back into
 * Transaction objects. Open must succeed before any other call, since every query uses the
 * writable database it gets. setNumResultTypes should be called before RetrieveAll, because
 * CursorToItem sizes each per-result-type array from that count. Insert and Update both build
 * their row through setToCVData, which writes booleans as 0/1, times as round-trip text and each
 * per-type array as one string joined by a separator; CursorToItem reverses all of this. Public
 * methods return 0 on success or 1 on failure and leave a message for getLastError.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;


namespace TrainMobileID
{
    class TransactionDataSrc
    {
        // Database fields
        private SQLiteDatabase m_oDB;
        /// <summary>
        /// Owns the connection; the helper creates or upgrades the table when the database is first
        /// obtained.
        /// </summary>
        private TransactionDBHelper m_oDBHelper;

        // Number of result types in our database.
        private int m_iNumResultTypes = 0;

        // Last error from our db instance.
        private string m_sLastError = "";

        // Simple constructor.
        public TransactionDataSrc(Android.Content.Context oContext)
        {
            m_oDBHelper = new TransactionDBHelper(oContext);
        }

        /// <summary>
        /// Sets the length of every per-result-type array that CursorToItem builds; with 0, those
        /// arrays come back empty.
        /// </summary>
        public void setNumResultTypes(int value)
        {
            m_iNumResultTypes = value;
        }

        public string getLastError()
        {
            return m_sLastError;
        }

        /// <summary>
        /// Returns 1 without opening anything when the helper's name and type arrays differ in
        /// length, because OnCreate pairs them by index.
        /// </summary>
        public int Open()
        {
            try
            {
                // Check our log configuration...
                // Here we are checking to make sure our column names in our 2 arrays 
                // Transaction.cs::m_sAllColumns, Transaction.cs.m_sAllColumnsTypes + TransactionDBHelper.m_sAllColumns, 
                // TransactionDBHelper.m_sAllColumnsTypes have the same length. This is important so that we don't insert wrong types for our columns.
                if (TransactionDBHelper.m_sAllColumns.Length != TransactionDBHelper.m_sAllColumnsTypes.Length)
                {
                    m_sLastError = "Incorrect DBHelper configuration (Columns/Types count mismatch).";
                    return 1;
                }

                // Getting WritableDatabase creates the file and runs OnCreate the first time, or
                // runs OnUpgrade when the stored version differs.
                m_oDB = m_oDBHelper.WritableDatabase;
            }
            catch (Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.Open): " + oEx.Message;
                return 1;
            }

            return 0;
        }

        public int Close()
        {
            try
            {
                // Closes the helper's database; Open must be called again before any further
                // query.
                m_oDBHelper.Close();
            }
            catch (Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.Close): " + oEx.Message;
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Fills the caller's list with rows ordered newest first by PKID. A row that fails to
        /// convert is skipped and the others are still added, so 5 rows with one bad row give 4
        /// transactions and a return of 1. An exception partway through leaves the rows added
        /// before it in the list.
        /// </summary>
        public int RetrieveAll(List<Transaction> oTransactions)
        {
            Transaction oTransaction = null;
            int iRet = 0;
            bool bError = false;
            string sError = "";

            try
            {
                oTransactions.Clear();
                ICursor oCursor = m_oDB.Query(TransactionDBHelper.m_sTableName,
                    TransactionDBHelper.m_sAllColumns, null, null, null, null, "PKID DESC");

                // On an empty table the cursor is already after the last row, so the loop does not
                // run and the method returns 0 with an empty list.
                oCursor.MoveToFirst();
                while (!oCursor.IsAfterLast)
                {
                    oTransaction = new Transaction();
                    // The transaction gets the same count that CursorToItem uses to size its
                    // arrays.
                    oTransaction.setNumResultTypes(m_iNumResultTypes);
                    
                    // if the structure of the cursor changes (i.e., we remove a column from
                    // the identity data table, then we need to update
                    // Transaction's variables: m_sAllColumns and
                    // m_sAllColumnsTypes to reflect the corresponding  changes.
                    // This is a mitigation for preventing accidental problems when updating
                    // the database tables + schema.

                    iRet = CursorToItem(oCursor, oTransaction);
                    if (iRet != 0)
                    {
                        bError = true;
                        // Each failure overwrites the message, so only the last bad row's error is
                        // reported.
                        sError = m_sLastError;
                    }
                    else
                    {
                        oTransactions.Add(oTransaction);
                    }

                    oCursor.MoveToNext();
                }

                // make sure to close the cursor
                oCursor.Close();

                if (bError)
                {
                    m_sLastError = sError;
                    return 1;
                }
            }
            catch (Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.RetrieveAll): " + oEx.Message;
                return 1;
            }

            return 0;
        }

        //Helper method for converting our member vars into rows for the
        //TransactionDataSrc database in Insert() and Update()
        private int setToCVData(ContentValues cvData, Transaction oTransaction)
        {
            // Puts every column except PKID, so SQLite assigns PKID on insert and Update leaves it
            // unchanged. Booleans are stored as 0 or 1 to match the INTEGER columns.
            try
            {
                cvData.Put("Key", oTransaction.getKey());
                cvData.Put("SearchKey", oTransaction.getSearchKey());

                if (oTransaction.getSent() == false)
                    cvData.Put("Sent", 0);
                else
                    cvData.Put("Sent", 1);

                if (oTransaction.getNewHit() == false)
                    cvData.Put("NewHit", 0);
                else
                    cvData.Put("NewHit", 1);

                if (oTransaction.getResponseComplete() == false)
                    cvData.Put("ResponseComplete", 0);
                else
                    cvData.Put("ResponseComplete", 1);

                // The "o" round-trip format in the invariant culture keeps full precision and the
                // DateTime kind, and parseDT reads it back exactly.
                cvData.Put("DTCaptured", oTransaction.getDTCaptured().ToString("o", CultureInfo.InvariantCulture));
                cvData.Put("Moniker", oTransaction.getMoniker());
                cvData.Put("Description", oTransaction.getDescription());
                cvData.Put("AssociationFrontViewFileName", oTransaction.getAssociationFrontViewFileName());

                cvData.Put("Name", oTransaction.getName());

                cvData.Put("Finger1", oTransaction.getFinger1());
                cvData.Put("Finger1FileNameBMP", oTransaction.getFinger1FileNameBMP());
                cvData.Put("Finger1FileNameWSQ", oTransaction.getFinger1FileNameWSQ());

                cvData.Put("Finger2", oTransaction.getFinger2());
                cvData.Put("Finger2FileNameBMP", oTransaction.getFinger2FileNameBMP());
                cvData.Put("Finger2FileNameWSQ", oTransaction.getFinger2FileNameWSQ());

                cvData.Put("DTSendStart", oTransaction.getDTSendStart().ToString("o", CultureInfo.InvariantCulture));
                cvData.Put("DTSendComplete", oTransaction.getDTSendComplete().ToString("o", CultureInfo.InvariantCulture));
                cvData.Put("DTResponse", oTransaction.getDTResponse().ToString("o", CultureInfo.InvariantCulture));
                cvData.Put("DTResponseComplete", oTransaction.getDTResponseComplete().ToString("o", CultureInfo.InvariantCulture));

                cvData.Put("ReviewStatusVal", oTransaction.getReviewStatusVal());
                cvData.Put("ReviewComment", oTransaction.getReviewComment());
                if (oTransaction.getSendReviewToServer() == false)
                    cvData.Put("SendReviewToServer", 0);
                else
                    cvData.Put("SendReviewToServer", 1);
                cvData.Put("ErrorMsg", oTransaction.getErrorMsg());

                //Values are stored in a readability word delimited via STRVALUESEPARATOR. For instance, if we have
                //an array: [5,4,3,6,7] this is stored in a string in the follow manner:5 + STRVALUESEPARATOR + 4 + STRVALUESEPARATOR +...+STRVALUESEPARATOR + 7.
                string sHitValues = "";
                // For example, hits [5,4,3] are stored as "5!~!4!~!3"; an empty array is stored as
                // the same default that CursorToItem substitutes for an empty column.
                string sPossibleHitValues = "";
                string sPending = "";
                string sResultTypeSuccess = "";
                string sResultTypeErrorStr = "";

                for (int i = 0; i < oTransaction.getNumHits().Length; i++)
                {
                    if (i > 0)
                        sHitValues += STRVALUESEPARATOR;
                    sHitValues += oTransaction.getNumHits()[i];
                }
                // An empty hits array is stored as "0", which reads back as a 0 in the first slot.
                if (sHitValues.Equals("") == true)
                    sHitValues = "0";

                for (int i = 0; i < oTransaction.getNumPossibleHits().Length; i++)
                {
                    if (i > 0)
                        sPossibleHitValues += STRVALUESEPARATOR;
                    sPossibleHitValues += oTransaction.getNumPossibleHits()[i];
                }
                if (sPossibleHitValues.Equals("") == true)
                    sPossibleHitValues = "0";

                for (int i = 0; i < oTransaction.getPending().Length; i++)
                {
                    if (i > 0)
                        sPending += STRVALUESEPARATOR;
                    // Concatenating a bool writes "True" or "False", which bool.TryParse in
                    // CursorToItem accepts regardless of case.
                    sPending += oTransaction.getPending()[i];
                }
                // An empty pending array is stored as "true", so every type reads back as still
                // pending.
                if (sPending.Equals("") == true)
                    sPending = "true";

                for (int i = 0; i < oTransaction.getResultTypeSuccess().Length; i++)
                {
                    if (i > 0)
                        sResultTypeSuccess += STRVALUESEPARATOR;
                    sResultTypeSuccess += oTransaction.getResultTypeSuccess()[i];
                }
                if (sResultTypeSuccess.Equals("") == true)
                    sResultTypeSuccess = "true";

                for (int i = 0; i < oTransaction.getResultTypeErrorStr().Length; i++)
                {
                    if (i > 0)
                        sResultTypeErrorStr += STRVALUESEPARATOR;
                    sResultTypeErrorStr += oTransaction.getResultTypeErrorStr()[i];
                }
                // An empty error list stays empty; on read, CursorToItem turns an empty column
                // into "err".
                if (sResultTypeErrorStr.Equals("") == true)
                    sResultTypeErrorStr = "";

                cvData.Put("ArrNumHits", sHitValues);
                cvData.Put("ArrNumPossibleHits", sPossibleHitValues);
                cvData.Put("ArrPending", sPending);
                cvData.Put("ArrResultTypeSuccess", sResultTypeSuccess);
                cvData.Put("ArrResultTypeErrorStr", sResultTypeErrorStr);
            }
            catch (System.Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.setToCVData): " + oEx.Message;
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Converts the transaction with setToCVData and returns that step's failure code and
        /// message unchanged.
        /// </summary>
        public int Insert(Transaction oTransaction)
        {
            ContentValues cvData = null;
            long iRet = 0;
            int iRetTmp = 0;

            try
            {
                cvData = new ContentValues();
                iRetTmp = setToCVData(cvData, oTransaction);
                if (iRetTmp != 0)
                {
                    return iRetTmp;
                }

                //will return -1 if something went wrong
                iRet = m_oDB.Insert(TransactionDBHelper.m_sTableName, null, //null falls back to primary key which is our key.
                    cvData);
                // SQLiteDatabase.Insert reports failure as -1 instead of throwing, so this check
                // is how a failed insert returns 1.
                if (iRet == -1)
                {
                    m_sLastError = "Unknown db insert error (" + iRet + ").";
                    return 1;
                }
            }
            catch (Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.Insert): " + oEx.Message;
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Rewrites every column except PKID on all rows whose Key matches; a key with no row
        /// updates nothing and still returns 0.
        /// </summary>
        public int Update(Transaction oTransaction)
        {
            ContentValues cvData;
            long iRet;
            int iRetTmp = 0;

            try
            {
                cvData = new ContentValues();

                iRetTmp = setToCVData(cvData, oTransaction);
                if (iRetTmp != 0)
                {
                    return iRetTmp;
                }

                // SQLite column names are case-insensitive, so "key" matches the Key column; the
                // key is passed as a bound argument.
                iRet = m_oDB.Update(TransactionDBHelper.m_sTableName, cvData, "key = ?", new string[] { oTransaction.getKey() });
                if (iRet == -1)
                {
                    m_sLastError = "Unknown db update error (" + iRet + ").";
                    return 1;
                }
            }
            catch (Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.Update): " + oEx.Message;
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Removes every row with this Key; a key with no row still returns 0.
        /// </summary>
        public int Delete(Transaction oTransaction)
        {
            try
            {
                m_oDB.Delete(TransactionDBHelper.m_sTableName, "Key = ?", new string[] { oTransaction.getKey() });
            }
            catch (Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.Delete): " + oEx.Message;
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// A null where clause deletes every row but keeps the table itself.
        /// </summary>
        public int Truncate()
        {
            try
            {
                m_oDB.Delete(TransactionDBHelper.m_sTableName, null, null);
            }
            catch (Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.Truncate): " + oEx.Message;
                return 1;
            }

            return 0;
        }

        // Times are stored as round-trip text in the invariant culture, so a change of locale reads
        // them back unchanged; rows stored before that hold the culture's own text.
        private static DateTime parseDT(string sValue)
        {
            // Tries the exact round-trip form first; if that fails, DateTime.Parse uses the
            // current culture and throws on text it cannot read. That exception reaches
            // CursorToItem, which skips the row.
            DateTime dtValue;
            if (DateTime.TryParseExact(sValue, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dtValue))
                return dtValue;
            return DateTime.Parse(sValue);
        }

        /// <summary>
        /// The separator has several characters, so the string-array overload of Split is used
        /// through VALUESEPARATOR.
        /// </summary>
        static string STRVALUESEPARATOR = "!~!";
        static string[] VALUESEPARATOR = { STRVALUESEPARATOR };
        /// <summary>
        /// Copies one cursor row into the transaction by looking columns up by name. Each per-type
        /// array is first filled with defaults of length m_iNumResultTypes, then its leading slots
        /// are overwritten from the stored parts. For example, with 3 types and ArrNumHits "2!~!0"
        /// the result is [2,0,0]; with 2 types and "1!~!4!~!7" it is [1,4]. sWhere records the last
        /// stage reached so the error message shows where conversion failed.
        /// </summary>
        private int CursorToItem(ICursor oCursor, Transaction oTransaction)
        {
            // The stage label is included in the error message, for example "Error
            // (TransactionDataSrc.CursorToItem) - 3: ...".
            string sWhere = "begin";

            try
            {
                oTransaction.setKey(oCursor.GetString(oCursor.GetColumnIndex("Key")));
                oTransaction.setSearchKey(oCursor.GetString(oCursor.GetColumnIndex("SearchKey")));

                // Any nonzero value reads as true, matching the 0/1 written by setToCVData.
                if (oCursor.GetInt(oCursor.GetColumnIndex("Sent")) == 0)
                    oTransaction.setSent(false);
                else
                    oTransaction.setSent(true);

                if (oCursor.GetInt(oCursor.GetColumnIndex("NewHit")) == 0)
                    oTransaction.setNewHit(false);
                else
                    oTransaction.setNewHit(true);

                if (oCursor.GetInt(oCursor.GetColumnIndex("ResponseComplete")) == 0)
                    oTransaction.setResponseComplete(false);
                else
                    oTransaction.setResponseComplete(true);

                oTransaction.setDTCaptured(parseDT(oCursor.GetString(oCursor.GetColumnIndex("DTCaptured"))));
                oTransaction.setMoniker(oCursor.GetString(oCursor.GetColumnIndex("Moniker")));
                oTransaction.setDescription(oCursor.GetString(oCursor.GetColumnIndex("Description")));
                oTransaction.setAssociationFrontViewFileName(oCursor.GetString(oCursor.GetColumnIndex("AssociationFrontViewFileName")));
                oTransaction.setName(oCursor.GetString(oCursor.GetColumnIndex("Name")));
                oTransaction.setFinger1(oCursor.GetInt(oCursor.GetColumnIndex("Finger1")));
                oTransaction.setFinger1FileNameBMP(oCursor.GetString(oCursor.GetColumnIndex("Finger1FileNameBMP")));
                oTransaction.setFinger1FileNameWSQ(oCursor.GetString(oCursor.GetColumnIndex("Finger1FileNameWSQ")));
                oTransaction.setFinger2(oCursor.GetInt(oCursor.GetColumnIndex("Finger2")));
                oTransaction.setFinger2FileNameBMP(oCursor.GetString(oCursor.GetColumnIndex("Finger2FileNameBMP")));
                oTransaction.setFinger2FileNameWSQ(oCursor.GetString(oCursor.GetColumnIndex("Finger2FileNameWSQ")));
                oTransaction.setDTSendStart(parseDT(oCursor.GetString(oCursor.GetColumnIndex("DTSendStart"))));
                oTransaction.setDTSendComplete(parseDT(oCursor.GetString(oCursor.GetColumnIndex("DTSendComplete"))));
                oTransaction.setDTResponse(parseDT(oCursor.GetString(oCursor.GetColumnIndex("DTResponse"))));
                oTransaction.setDTResponseComplete(parseDT(oCursor.GetString(oCursor.GetColumnIndex("DTResponseComplete"))));
                oTransaction.setReviewStatusVal(oCursor.GetInt(oCursor.GetColumnIndex("ReviewStatusVal")));
                oTransaction.setReviewComment(oCursor.GetString(oCursor.GetColumnIndex("ReviewComment")));
                if (oCursor.GetInt(oCursor.GetColumnIndex("SendReviewToServer")) == 0)
                    oTransaction.setSendReviewToServer(false);
                else
                    oTransaction.setSendReviewToServer(true);
                oTransaction.setErrorMsg(oCursor.GetString(oCursor.GetColumnIndex("ErrorMsg")));

                sWhere = "1";
                string sHitValues = oCursor.GetString(oCursor.GetColumnIndex("ArrNumHits"));
                string sPossibleHitValues = oCursor.GetString(oCursor.GetColumnIndex("ArrNumPossibleHits"));
                string sPending = oCursor.GetString(oCursor.GetColumnIndex("ArrPending"));
                string sResultTypeSuccess = oCursor.GetString(oCursor.GetColumnIndex("ArrResultTypeSuccess"));
                string sResultTypeErrorStr = oCursor.GetString(oCursor.GetColumnIndex("ArrResultTypeErrorStr"));

                sWhere = "2";
                // These replacements match the defaults setToCVData writes for empty arrays; the
                // error list uses "err" instead of an empty string.
                if (sHitValues.Equals("") == true)
                    sHitValues = "0";
                if (sPossibleHitValues.Equals("") == true)
                    sPossibleHitValues = "0";
                if (sPending.Equals("") == true)
                    sPending = "true";
                if (sResultTypeSuccess.Equals("") == true)
                    sResultTypeSuccess = "true";
                if (sResultTypeErrorStr.Equals("") == true)
                    sResultTypeErrorStr = "err";

                sWhere = "3";
                int iArrCount;
                String[] saHitValsParts = sHitValues.Split(VALUESEPARATOR, StringSplitOptions.None);
                String[] saPossibleHitValsParts = sPossibleHitValues.Split(VALUESEPARATOR, StringSplitOptions.None);
                String[] saPendingParts = sPending.Split(VALUESEPARATOR, StringSplitOptions.None);
                String[] sResultTypeSuccessParts = sResultTypeSuccess.Split(VALUESEPARATOR, StringSplitOptions.None);
                String[] sResultTypeErrorStrParts = sResultTypeErrorStr.Split(VALUESEPARATOR, StringSplitOptions.None);
                sWhere = "4";
                int[] iaHitVals = new int[m_iNumResultTypes];
                int[] iaPossibleHitVals = new int[m_iNumResultTypes];
                bool[] baPending = new bool[m_iNumResultTypes];
                bool[] baResultTypeSuccess = new bool[m_iNumResultTypes];
                string[] saResultTypeErrorStr = new string[m_iNumResultTypes];

                //initialize all arrays.
                Java.Util.Arrays.Fill(iaHitVals, 0);
                // The pending and success arrays start as true, so types with no stored part count
                // as still pending and successful.
                Java.Util.Arrays.Fill(iaPossibleHitVals, 0);
                Java.Util.Arrays.Fill(baPending, true);
                Java.Util.Arrays.Fill(baResultTypeSuccess, true);
                for (int i = 0; i < m_iNumResultTypes; i++)
                    saResultTypeErrorStr[i] = "err";

                sWhere = "5a";
                // The limit is the smaller of the type count and the number of hit parts; each
                // loop below also checks its own part count, since another column may hold fewer
                // parts.
                iArrCount = m_iNumResultTypes;
                if (saHitValsParts.Length < iArrCount)
                    iArrCount = saHitValsParts.Length;

                sWhere = "5b";
                for (int i = 0; i < iArrCount; i++)
                {
                    if (i < saHitValsParts.Length)
                    {
                        sWhere = "5c";
                        // On a parse failure TryParse leaves 0 in the slot.
                        int.TryParse(saHitValsParts[i], out iaHitVals[i]);
                        sWhere = "5d";
                    }
                }

                sWhere = "6";
                for (int i = 0; i < iArrCount; i++)
                {
                    if (i < saPossibleHitValsParts.Length)
                        int.TryParse(saPossibleHitValsParts[i], out iaPossibleHitVals[i]);
                }

                sWhere = "6a";
                for (int i = 0; i < iArrCount; i++)
                {
                    if (i < saPendingParts.Length)
                        bool.TryParse(saPendingParts[i], out baPending[i]);
                }

                sWhere = "7";
                for (int i = 0; i < iArrCount; i++)
                {
                    if (i < sResultTypeSuccessParts.Length)
                        bool.TryParse(sResultTypeSuccessParts[i], out baResultTypeSuccess[i]);
                }

                sWhere = "8";
                for (int i = 0; i < iArrCount; i++)
                {
                    if (i < sResultTypeErrorStrParts.Length)
                        saResultTypeErrorStr[i] = sResultTypeErrorStrParts[i];
                }

                sWhere = "9";
                // The finished arrays are set only after every stage succeeds, so a failing row
                // leaves these fields of the transaction unchanged.
                oTransaction.setNumHits(iaHitVals);
                oTransaction.setNumPossibleHits(iaPossibleHitVals);
                oTransaction.setPending(baPending);
                oTransaction.setResultTypeSuccess(baResultTypeSuccess);
                oTransaction.setResultTypeErrorStr(saResultTypeErrorStr);
            }
            catch (System.Exception oEx)
            {
                m_sLastError = "Error (TransactionDataSrc.CursorToItem) - " + sWhere + ": " + oEx.Message;
                return 1;
            }

            return 0;
        }
    }
}
