/*
 * Holds one fingerprint search transaction as a JSON-serialisable record: keys, capture and send
 * or response times, up to two finger images as BMP and WSQ paths, review state, and
 * per-result-type arrays of pending flags, hit counts, possible-hit counts, success flags and
 * error text. Every private field carries JsonProperty, so Newtonsoft.Json writes and restores the
 * whole state. The per-type arrays are sized together by setNumResultTypes, which must run before
 * the counting and error methods, because those loop up to m_iNumResultTypes and index every
 * array. setResponseComplete then clears the pending flags once the response is done.
 */
using Java.IO;
using Java.Util;
using Newtonsoft.Json;
using System;

namespace TrainMobileID {
    public class Transaction : Java.Lang.Object {
        /// <summary>
        /// Each value maps to a display label through getStringForStatus, and any value without a
        /// case there gives "Unknown".
        /// </summary>
        public enum TransactionStatus
        {
            WaitingToSend,
            WaitingForResponse,
            Hit,
            PossibleHit,
            NewHit,
            NoHit,
            NeedsReview,
            Sending,
            Error,
            Unknown
        };

		/// <summary>
		/// m_bSent, m_bNewHit and m_bResponseComplete are plain flags changed through their
		/// setters; only setResponseComplete has a side effect, on the pending flags.
		/// </summary>
		[JsonProperty]
        bool m_bSent;
		[JsonProperty]
		bool m_bNewHit;
		[JsonProperty]
		bool m_bResponseComplete;

		/// <summary>
		/// Review state is kept as a plain int, a comment string and a flag read by
		/// getSendReviewToServer.
		/// </summary>
		[JsonProperty]
        int m_iReviewStatusVal;
		[JsonProperty]
		bool m_bSendReviewToServer;

        [JsonProperty]
        string m_sKey = "";
        [JsonProperty]
        string m_sSearchKey = "";
        /// <summary>
        /// new DateTime(0) equals DateTime.MinValue, and every timestamp keeps it until its setter
        /// runs.
        /// </summary>
        [JsonProperty]
        DateTime m_dDTCaptured = new DateTime(0);
        [JsonProperty]
        string m_sMoniker = "";
        [JsonProperty]
        string m_sDescription = "";
        [JsonProperty]
        string m_sAssociationFrontViewFileName = "";
        [JsonProperty]
        string m_sName = "";
        [JsonProperty]
        string m_sReviewComment = "";
        /// <summary>
        /// Finger codes are ints turned into labels by getStringForFinger; each finger has a BMP
        /// and a WSQ path, and all four are checked by isFileInTransaction.
        /// </summary>
        [JsonProperty]
        int m_iFinger1;
        [JsonProperty]
        string m_sFinger1FileNameBMP = "";
        [JsonProperty]
        string m_sFinger1FileNameWSQ = "";
        [JsonProperty]
        int m_iFinger2;
        [JsonProperty]
        string m_sFinger2FileNameBMP = "";
        [JsonProperty]
        string m_sFinger2FileNameWSQ = "";
        [JsonProperty]
        DateTime m_dDTSendStart = new DateTime(0);
        [JsonProperty]
        DateTime m_dDTSendComplete = new DateTime(0);
        [JsonProperty]
        DateTime m_dDTResponse = new DateTime(0);
        [JsonProperty]
        DateTime m_dDTResponseComplete = new DateTime(0);

        /// <summary>
        /// Parallel arrays hold one slot per result type and stay null until setNumResultTypes
        /// allocates them; any array given to a setter below must hold at least m_iNumResultTypes
        /// entries, because the loops index up to that count.
        /// </summary>
        [JsonProperty]
        bool[] m_bPending;
        [JsonProperty]
        int[] m_iNumHits;
        [JsonProperty]
        int[] m_iNumPossibleHits;
        [JsonProperty]
        bool[] m_bResultTypeSuccess;
        [JsonProperty]
        string[] m_sResultTypeErrorStr;
        [JsonProperty]
        int m_iNumResultTypes;

        /// <summary>
        /// The transaction-wide error flag and message are separate from the per-type success flags
        /// and strings, and areAnyError ignores them.
        /// </summary>
        [JsonProperty]
        bool m_bError;
        [JsonProperty]
        string m_sErrorMsg = "";

        /// <summary>
        /// The parameterless constructor lets Newtonsoft.Json create the object before it fills the
        /// fields; the arrays stay null until deserialisation or setNumResultTypes.
        /// </summary>
        public Transaction() { }

        /// <summary>
        /// True if the file's absolute path equals any of the four stored image paths, ignoring
        /// case, so a stored name matches only when it holds an absolute path.
        /// </summary>
        public bool isFileInTransaction(File oFile)
        {
            return (oFile.AbsolutePath.Equals(m_sFinger1FileNameWSQ, StringComparison.InvariantCultureIgnoreCase) ||
                    oFile.AbsolutePath.Equals(m_sFinger1FileNameBMP, StringComparison.InvariantCultureIgnoreCase) ||
                    oFile.AbsolutePath.Equals(m_sFinger2FileNameWSQ, StringComparison.InvariantCultureIgnoreCase) ||
                    oFile.AbsolutePath.Equals(m_sFinger2FileNameBMP, StringComparison.InvariantCultureIgnoreCase));
        }

        public void setKey(string value) { m_sKey = value; }
        public string getKey() { return m_sKey; }

        public string getSearchKey() { return m_sSearchKey; }
        public void setSearchKey(string value) { m_sSearchKey = value; }

        public void setSent(bool value) { m_bSent = value; }
        public bool getSent() { return m_bSent; }
        public void setNewHit(bool value) { m_bNewHit = value; }
        public bool getNewHit() { return m_bNewHit; }
        /// <summary>
        /// Marking the response complete also clears every pending flag, so getCountPending then
        /// returns 0 and areAnyPending returns false; setting false leaves the flags as they are.
        /// </summary>
        public void setResponseComplete(bool value)
        {
            m_bResponseComplete = value;
            if (m_bResponseComplete)
            {
                for (int i = 0; i < m_iNumResultTypes; i++)
                {
                    m_bPending[i] = false;
                }
            }
        }
        public bool getResponseComplete() { return m_bResponseComplete; }
        /// <summary>
        /// Maps each status to a spaced display label; Unknown and any value outside the listed
        /// cases fall through to the default "Unknown".
        /// </summary>
        public string getStringForStatus(TransactionStatus oStatus)
        {
            string sStatus = "Unknown";
            switch (oStatus) {
                case TransactionStatus.WaitingToSend:
                    sStatus = "Waiting to Send";
                    break;
                case TransactionStatus.WaitingForResponse:
                    sStatus = "Waiting for Response";
                    break;
                case TransactionStatus.Hit:
                    sStatus = "Hit";
                    break;
                case TransactionStatus.PossibleHit:
                    sStatus = "Possible Hit";
                    break;
                case TransactionStatus.NewHit:
                    sStatus = "New Hit";
                    break;
                case TransactionStatus.NeedsReview:
                    sStatus = "Needs Review";
                    break;
                case TransactionStatus.NoHit:
                    sStatus = "No Hit";
                    break;
                case TransactionStatus.Sending:
                    sStatus = "Sending";
                    break;
                case TransactionStatus.Error:
                    sStatus = "Error";
                    break;
                default:
                    sStatus = "Unknown";
                    break;
            }
            return sStatus;
        }

        /// <summary>
        /// Allocates all five per-type arrays at the new size and resets them: every type pending,
        /// zero hits and possible hits, success true and empty error text; e.g. 3 gives pending
        /// {true,true,true}. Calling it again discards earlier counts, and a negative value throws
        /// when the arrays are allocated.
        /// </summary>
        public void setNumResultTypes(int value)
        {
            m_iNumResultTypes = value;
            m_bPending = new bool[m_iNumResultTypes];
            Arrays.Fill(m_bPending, true);
            m_iNumHits = new int[m_iNumResultTypes];
            Arrays.Fill(m_iNumHits, 0);
            m_iNumPossibleHits = new int[m_iNumResultTypes];
            Arrays.Fill(m_iNumPossibleHits, 0);
			m_bResultTypeSuccess = new bool[m_iNumResultTypes];
			Arrays.Fill(m_bResultTypeSuccess, true);
			m_sResultTypeErrorStr = new string[m_iNumResultTypes];
			for (int i = 0; i < m_iNumResultTypes; i++)
			{
				m_sResultTypeErrorStr[i] = "";
			}
        }
        public int getNumResultTypes() { return m_iNumResultTypes; }

        /// <summary>
        /// Replaces the pending array as given and leaves the count and the other arrays untouched.
        /// </summary>
        public void setPending(bool[] value) { m_bPending = value; }
        public bool[] getPending() { return m_bPending; }

        public DateTime getDTCaptured() { return m_dDTCaptured; }
        public void setDTCaptured(DateTime value) { m_dDTCaptured = value; }

        public string getMoniker() { return m_sMoniker; }
        public void setMoniker(string value) { m_sMoniker = value; }

        /// <summary>
        /// Falls back to the moniker when the name is null or empty.
        /// </summary>
        public string getName() {
            if (string.IsNullOrEmpty(m_sName))
            {
                return m_sMoniker;
            }
            return m_sName; }
        public void setName(string value) { m_sName = value; }

        public string getDescription() { return m_sDescription; }
        public void setDescription(string value) { m_sDescription = value; }

        public string getAssociationFrontViewFileName() { return m_sAssociationFrontViewFileName; }
        public void setAssociationFrontViewFileName(string value) { m_sAssociationFrontViewFileName = value; }

        public DateTime getDTSendStart() { return m_dDTSendStart; }
        public void setDTSendStart(DateTime value) { m_dDTSendStart = value; }

        public DateTime getDTSendComplete() { return m_dDTSendComplete; }
        public void setDTSendComplete(DateTime value) { m_dDTSendComplete = value; }

        public DateTime getDTResponse() { return m_dDTResponse; }
        public void setDTResponse(DateTime value) { m_dDTResponse = value; }

        public DateTime getDTResponseComplete() { return m_dDTResponseComplete; }
        public void setDTResponseComplete(DateTime value) { m_dDTResponseComplete = value; }

        public int getFinger1() { return m_iFinger1; }
        public void setFinger1(int value) { m_iFinger1 = value; }
        public string getFinger1FileNameBMP() { return m_sFinger1FileNameBMP; }
        public void setFinger1FileNameBMP(string value) { m_sFinger1FileNameBMP = value; }
        public string getFinger1FileNameWSQ() { return m_sFinger1FileNameWSQ; }
        public void setFinger1FileNameWSQ(string value) { m_sFinger1FileNameWSQ = value; }

        public int getFinger2() { return m_iFinger2; }
        public void setFinger2(int value) { m_iFinger2 = value; }
        public string getFinger2FileNameBMP() { return m_sFinger2FileNameBMP; }
        public void setFinger2FileNameBMP(string value) { m_sFinger2FileNameBMP = value; }
        public string getFinger2FileNameWSQ() { return m_sFinger2FileNameWSQ; }
        public void setFinger2FileNameWSQ(string value) { m_sFinger2FileNameWSQ = value; }

        public bool getError() { return m_bError; }
        public void setError(bool value) { m_bError = value; }
        public string getErrorMsg() { return m_sErrorMsg; }
        public void setErrorMsg(string value) { m_sErrorMsg = value; }
        /// <summary>
        /// The array getters return the stored arrays themselves, so a caller that changes an
        /// element changes this transaction directly.
        /// </summary>
        public int[] getNumHits() { return m_iNumHits; }
        public void setNumHits(int[] value) { m_iNumHits = value; }
        
        public int[] getNumPossibleHits() { return m_iNumPossibleHits; }
        public void setNumPossibleHits(int[] value) { m_iNumPossibleHits = value; }

        public void setResultTypeSuccess(bool[] value) { m_bResultTypeSuccess = value; }
        public bool[] getResultTypeSuccess() { return m_bResultTypeSuccess; }
        public void setResultTypeErrorStr(string[] value) { m_sResultTypeErrorStr = value; }
        public string[] getResultTypeErrorStr() { return m_sResultTypeErrorStr; }

        /// <summary>
        /// Only forwards to Common.getFingerLabel and reads no field.
        /// </summary>
        public string getStringForFinger(int iFinger)
        {
            return Common.getFingerLabel(iFinger);
        }

        // Review
        public void setReviewStatusVal(int value) { m_iReviewStatusVal = value; }
        public int getReviewStatusVal() { return m_iReviewStatusVal; }
        public void setReviewComment(string value) { m_sReviewComment = value; }
        public string getReviewComment() { return m_sReviewComment; }
        public void setSendReviewToServer(bool value) { m_bSendReviewToServer = value; }
        public bool getSendReviewToServer() { return m_bSendReviewToServer; }


        /// <summary>
        /// Counts the true entries among the first m_iNumResultTypes pending flags; e.g.
        /// {true,false,true} gives 2.
        /// </summary>
        public int getCountPending()
        {
            int iCount = 0;
            for (int i = 0; i < m_iNumResultTypes; i++)
            {
                if (m_bPending[i])
                {
                    iCount++;
                }
            }
            return iCount;
        }

        /// <summary>
        /// True when at least one type is still pending; with zero result types it returns false.
        /// </summary>
        public bool areAnyPending()
        {
            bool bAnyPending = false;
            for (int i = 0; i < m_iNumResultTypes; i++)
            {
                bAnyPending = bAnyPending || m_bPending[i];
            }
            return bAnyPending;
        }

        /// <summary>
        /// The local collects not-pending flags, so this is true when at least one type has
        /// finished, e.g. {true,false} gives true; zero types give false.
        /// </summary>
        public bool areAnyNotPending()
        {
            bool bAnyNotPending = false;
            for (int i = 0; i < m_iNumResultTypes; i++)
            {
                bAnyNotPending = bAnyNotPending || !m_bPending[i];
            }
            return bAnyNotPending;
        }

        /// <summary>
        /// True when any type's success flag is false; setNumResultTypes starts every flag at true.
        /// </summary>
        public bool areAnyError()
        {
            bool bAnyError = false;
            for (int i = 0; i < m_iNumResultTypes; i++)
            {
                bAnyError = bAnyError || !m_bResultTypeSuccess[i];
            }
            return bAnyError;
        }
        
        /// <summary>
        /// Joins the error text of every type with newline separators, whether or not that type
        /// failed; e.g. three types where only the second holds "x" give NewLine, then "x", then
        /// NewLine.
        /// </summary>
        public string getAllErrorStr()
        {
            string sErrorStr = "";
            int iErrorCount = 0;
            for (int i = 0; i < m_iNumResultTypes; i++)
            {
                if (iErrorCount > 0)
                {
                    sErrorStr += System.Environment.NewLine;
                }
                sErrorStr += m_sResultTypeErrorStr[i];
                iErrorCount++;
            }
            return sErrorStr;
        }
        /// <summary>
        /// Sums confirmed hits across all types and leaves possible hits out; e.g. {2,0,1} gives 3.
        /// </summary>
        public int getTotalHitCount()
        {
            int iHitCount = 0;
            for (int i = 0; i < m_iNumResultTypes; i++)
            {
                iHitCount += m_iNumHits[i];
            }
            return iHitCount;
        }


    }

}
