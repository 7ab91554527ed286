/*
 * Runs a training-mode fingerprint search screen: it captures one or two fingerprints through a
 * scanner activity, keeps each capture as a Transaction in an in-memory list and a local database,
 * and simulates search submissions and responses without any server. Startup runs as a chain.
 * OnCreate fetches a device serial if none is stored, then MUTask runs, and MUTask always starts
 * InitTask. InitTask reads an optional settings file, opens the database and loads saved
 * transactions, then either shows the login activity or enables capture directly. After login,
 * StartTimer lets a one-second timer work, and each tick starts a SearchTask when none is running;
 * that task and the UI share m_oTransactions under a lock and signal redraws and alerts through
 * m_bListChanged and m_bNewResponse.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Java.Util;
using Android.Graphics;
using Newtonsoft.Json;
using Android.Views;
using Android.Bluetooth;
using Com.Integratedbiometrics.NbisUtilities;


namespace TrainMobileID
{
    /// <summary>
    /// ConfigurationChanges lists orientation and screen size, so rotating the device does not
    /// recreate the activity. As a result the fields below, including running tasks, the timer and
    /// the in-progress transaction, survive a rotation.
    /// </summary>
    [Activity(Label = "Train MobileID", MainLauncher = true, Icon = "@drawable/ic_launcher", Theme = "@style/AppTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.FullUser, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : ListActivity, IDismissCallbacks
    {
        /// <summary>
        /// Request codes passed to StartActivityForResult. OnActivityResult switches on them, so
        /// every value must stay distinct; the capture codes 61 to 64 differ from the others only
        /// by value, and nothing treats that range specially.
        /// </summary>
        const int ACTIVITYLOGIN = 1;
        const int ACTIVITYPASSWORDCHANGE = 2;
        const int ACTIVITYASSOCIATION = 3;
        const int ACTIVITYASSOCIATIONPHOTO = 4;
        const int ACTIVITYCAPTUREFP1 = 61;
        const int ACTIVITYCAPTUREFP2 = 62;
        const int ACTIVITYCAPTUREFPS = 63;
        const int ACTIVITYCAPTUREFPSN = 64;
        const int ACTIVITYDISPLAYRECORD = 7;
        const int ACTIVITYCHECKURL = 8;
        const int ACTIVITYRETENTION = 10;
        const int ACTIVITYREVIEW = 11;
        const int ACTIVITYMUUPDATE = 12;
        const int ACTIVITYRFP = 13;
        const int ACTIVITYFIRSTURL = 14;


        /// <summary>
        /// Always "TrainingMode" in this activity. OnCreate writes it to preferences, and it is
        /// passed to child activities as the URL extra and shown in the init failure alert.
        /// </summary>
        private string m_sURL = "TrainingMode";
        /// <summary>
        /// Set from the login result or from the Skip Login Username setting. SearchTask does no
        /// polling while this is empty unless login is skipped.
        /// </summary>
        private string m_sUsername = "";
        private AppPreferences m_oAppPreferences = null;

        /// <summary>
        /// Fixed scratch paths in the app's files folder that the scanner activity writes into.
        /// After a successful capture they are renamed to key-based names, which frees these names
        /// for the next capture.
        /// </summary>
        private string m_sFP1FileNameBMP = "";
        private string m_sFP2FileNameBMP = "";
        private string m_sFP1FileNameWSQ = "";
        private string m_sFP2FileNameWSQ = "";
        /// <summary>
        /// Finger numbers requested for the first and second capture. A capture result can replace
        /// them with the finger actually scanned, and they are restored when that finger was not
        /// captured.
        /// </summary>
        private int m_iFinger1 = (int)Common.Finger.Index_right;
        private int m_iFinger2 = (int)Common.Finger.Index_left;

        // SERVER SETTINGS
        private string m_sSkipLoginUsername = "";
        /// <summary>
        /// Defaults for settings that parseSettingsLine can override from settings.txt. Values read
        /// from that file are upper-cased, and a missing file leaves these defaults in place.
        /// </summary>
        private string m_sUserAllowedFingers = "RI,LI";
        private string m_sAllowedFingers = "RT,RI,RM,LT,LI,LM";
        private bool m_bHideNameColumn = true;
        private bool m_bShowDateColumn = true;
        /// <summary>
        /// Minutes without recorded activity after which TimerProcess finishes the activity. Zero
        /// turns the check off, and so does a settings value that fails to parse, because TryParse
        /// then yields 0.
        /// </summary>
        private int m_iAutoLogoffMinutes = 10;
        /// <summary>
        /// Number of result columns per transaction. DoOneResponse writes indices 0 and 1 of arrays
        /// of this length, so it must be at least two.
        /// </summary>
        private int m_iNumResultTypes = 2;
        /// <summary>
        /// Next training search key handed out by DoOneSubmission; it counts up and wraps back to
        /// zero after Constants.m_iTrainingResponseMAX.
        /// </summary>
        private int m_iTrainingHitToReturn = 0;
        /// <summary>
        /// Header captions for the result columns. doScreenSetup reads indices 0 up to
        /// m_iNumResultTypes minus one, so the array must be at least that long.
        /// </summary>
        private string[] m_sResultTypes = new string[] { "Local", "FBI"};
        private string m_sRFP = string.Empty;
        /// <summary>
        /// Minimum gap between repeated empty-RFP toasts shown by PollForSubmissions.
        /// </summary>
        private int m_iEmptyRFPMessageSeconds = 30;

        /// <summary>
        /// Chooses between one scanner run that collects both fingers (doCaptureFPs) and two
        /// separate single-finger runs (doCaptureFP1, then doCaptureFP2).
        /// </summary>
        private bool m_bTwoFinger = false;
        // END SERVER SETTINGS

        private bool m_bMUUpdateRequired = false;

        /// <summary>
        /// Set by InitTask.OnPostExecute on success. It gates the one-time setup in OnCreate and
        /// whether the retention menu item may open.
        /// </summary>
        private bool m_bInited = false;
        /// <summary>
        /// True when a new device ID arrived mid-session and InitTask must run again. While set,
        /// TimerProcess starts no new SearchTask, and InitTask.OnPostExecute finishes the re-init
        /// instead of starting login.
        /// </summary>
        private bool m_bReInitForRegistration = false;
        private bool m_bCheckInit = false;
        /// <summary>
        /// Set by SearchTask when a poll fails; read and cleared by its OnPostExecute, which shows
        /// m_sLastError.
        /// </summary>
        private bool m_bError = false;
        /// <summary>
        /// Set whenever m_oTransactions or a transaction in it changes. TimerProcess pushes the
        /// list to the adapter on the UI thread and clears it.
        /// </summary>
        private bool m_bListChanged = false;
        /// <summary>
        /// Set by PollForResults when a response changes a transaction. The next timer tick beeps
        /// or vibrates according to preferences and clears it.
        /// </summary>
        private bool m_bNewResponse = false;

        private Java.IO.File m_oFilesDir;
        
        /// <summary>
        /// Shared by the UI thread and the background tasks. Code that walks or edits it takes a
        /// lock on the list itself, and newest transactions sit at index 0.
        /// </summary>
        private List<Transaction> m_oTransactions = new List<Transaction>();

        /// <summary>
        /// Carries the text of the last failure from methods that return 1 to the callers that show
        /// it.
        /// </summary>
        private string m_sLastError = "";

        private string m_sDeviceSerialNumber = "";
        /// <summary>
        /// Placeholder serial meaning no scanner is known. OnCreate treats it like an empty serial
        /// and asks the scanner for the real one.
        /// </summary>
        private string m_sDEFAULTDeviceSerialNumber = "noscanner";

        bool m_bSkipLogin = false;
        bool m_bRememberLastUsername = false;
        bool m_bNoPassword = false;
        bool m_bRequireUserFinger = false;
        bool m_bAllowUserFingerEnroll = false;
        bool m_bRegisterMachineOnly = false;
        bool m_bSearchQueue = false;
        bool m_bNoCJISData = false;
        bool m_bPossibleHitPrompts = false;
        string[] m_sPossibleHitPrompts = null;
        bool m_bPossibleHitValues = false;
        string[] m_sPossibleHitValues = null;

        /// <summary>
        /// Refreshed on every user action handled here; TimerProcess compares it with the auto
        /// logoff limit.
        /// </summary>
        DateTime m_dLastActivity;

        bool m_bReviewStatus = false;
        bool m_bReviewStatusActiveMode = false;
        int[] m_iReviewStatusVals = null;
        string[] m_sReviewStatusDescriptions = null;
        int m_iNumReviewStatusValues = 0;

        /// <summary>
        /// The list entry opened for review. The review activity returns a deserialized copy, so
        /// its result is copied onto this object to keep the list entry current.
        /// </summary>
        Transaction m_oTransactionReview;

        bool m_bRFP = false;
        int m_iNumRFPs = 0;
        string[] m_sRFPs;

        /// <summary>
        /// Time of the last empty-RFP toast, used to throttle repeats.
        /// </summary>
        DateTime m_dLastEmptyRFPMessage;

        ListView m_lvTransactions;
        LinearLayout m_oLayoutColHeaders;
        TextView m_colName;
        TextView m_colDate;
        /// <summary>
        /// Transaction being built during a capture flow. Each cancel or failure path in that flow
        /// disposes it and sets it to null.
        /// </summary>
        Transaction m_oTransactionNew;

        ProgressBar m_oProgressBar;
        TextView m_txtStatusMessage;
        Button m_btnCaptureOne;

        /// <summary>
        /// m_bTimerRunning lets timer ticks do work at all. m_bTimerProcessing makes a tick return
        /// at once while the previous one has not finished.
        /// </summary>
        bool m_bTimerRunning;
        bool m_bTimerProcessing;
        System.Threading.Timer m_oTimer;

        /// <summary>
        /// Each task reference is non-null only while that task runs, because the task clears it in
        /// OnPostExecute or OnCancelled. TimerProcess relies on this to start at most one search at
        /// a time.
        /// </summary>
        MUTask m_oMUTask;
        InitTask m_oInitTask;
        SearchTask m_oSearchTask;

        TransactionAdapter m_oAdapter;
        TransactionDataSrc m_oDataSrc;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            m_dLastActivity = DateTime.Now;
            m_dLastEmptyRFPMessage = DateTime.Now;

            // When this instance is not the root of its task, for example because the launcher
            // started it again on top of an existing task, it closes itself so only one copy runs.
            if (!(IsTaskRoot))
            {
                this.Finish();
                return;
            }

            //// init
            if (m_oAppPreferences == null)
            {
                // On first run the resource app name is stored, then the action bar title comes
                // from Common.getAppName.
                m_oAppPreferences = new AppPreferences(this);
                if (string.IsNullOrEmpty(m_oAppPreferences.getAppName()))
                {
                    m_oAppPreferences.putAppName(Resources.GetString(Resource.String.app_name));
                }

                ActionBar.Title = Common.getAppName(this);
            }
            
            SetContentView(Resource.Layout.Main);

            // Everything below runs once per instance; a rotation does not call OnCreate again
            // because orientation and screen size changes are handled in place.
            if (!m_bInited)
            {
                // With a username already present the whole setup is skipped.
                if (!string.IsNullOrEmpty(m_sUsername))
                {
                    return;
                }

                // Makes sure the files folder exists before the scratch capture paths inside it
                // are built.
                m_oFilesDir = this.FilesDir;
                if (!m_oFilesDir.Exists())
                {
                    m_oFilesDir.Mkdirs();
                }
                m_sFP1FileNameBMP = new Java.IO.File(m_oFilesDir, "fp1.bmp").AbsolutePath;
                m_sFP2FileNameBMP = new Java.IO.File(m_oFilesDir, "fp2.bmp").AbsolutePath;
                m_sFP1FileNameWSQ = new Java.IO.File(m_oFilesDir, "fp1.wsq").AbsolutePath;
                m_sFP2FileNameWSQ = new Java.IO.File(m_oFilesDir, "fp2.wsq").AbsolutePath;

                // The URL is fixed in training mode, so this comparison can only keep m_sURL as
                // "TrainingMode" before it is saved.
                String sURL = "TrainingMode";
                if (!string.IsNullOrEmpty(sURL))
                {
                    if (!sURL.Equals(m_sURL))
                    {
                        m_sURL = sURL;
                    }
                }
                m_oAppPreferences.putURL(m_sURL);

                // Identity values saved for the login activity; the machine name is taken from the
                // default Bluetooth adapter's name.
                m_oAppPreferences.putMachineType("Android");
                m_oAppPreferences.putMachine(BluetoothAdapter.DefaultAdapter.Name);
                m_oAppPreferences.putDeviceType("Evolution");

                m_lvTransactions = this.ListView;
                m_oLayoutColHeaders = FindViewById<LinearLayout>(Resource.Id.layoutColHeader);
                m_txtStatusMessage = FindViewById<TextView>(Resource.Id.txtStatusMessage);
                m_oProgressBar = FindViewById<ProgressBar>(Resource.Id.pbProgress);
                m_btnCaptureOne = FindViewById<Button>(Resource.Id.btnCaptureOne);

                // Tapping the status line repeats its full text in a long toast, for messages too
                // long to read in place.
                m_txtStatusMessage.Touch += txtStatusMessageOnTouch;

                Common.setText(this, m_txtStatusMessage, "Initializing ...");
                showProgress(true);

                // Swipe-to-dismiss on rows; removed positions arrive in onDismiss.
                SwipeDismissListViewTouchListener touchListener = new SwipeDismissListViewTouchListener(m_lvTransactions, this);
                m_lvTransactions.SetOnTouchListener(touchListener);

                // Row tap runs its checks in order, and the first match shows an alert and stops.
                // A transaction with hits opens even if errors or pending results remain, while
                // one with no hits opens only once its response is complete and free of errors.
                m_lvTransactions.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
                    Transaction oTransaction = m_oTransactions[e.Position];
                    if (!oTransaction.getSent())
                    {
                        Common.makeAlert(this, Common.getAppName(this), "Record is sending.");
                        return;
                    }
                    if (oTransaction.getTotalHitCount() == 0 && oTransaction.getError())
                    {
                        Common.makeAlert(this, Common.getAppName(this), "Error (*): " + oTransaction.getErrorMsg());
                        return;
                    }

                    if (oTransaction.getTotalHitCount() == 0 && oTransaction.areAnyError())
                    {
                        Common.makeAlert(this, Common.getAppName(this), "Error (**): " + oTransaction.getAllErrorStr());
                        return;
                    }

                    if (!oTransaction.getResponseComplete() && oTransaction.getTotalHitCount() == 0)
                    {
                        Common.makeAlert(this, Common.getAppName(this), "Waiting for response.");
                        return;
                    }

                    // Opening a row clears its new-hit flag and saves it through
                    // TransactionUpdate, which also sets m_bListChanged so the list is redrawn on
                    // the next tick.
                    if (oTransaction.getNewHit())
                    {
                        oTransaction.setNewHit(false);
                        TransactionUpdate(oTransaction);
                    }

                    doDisplayRecord(m_oTransactions[e.Position]);
                };

                RegisterForContextMenu(m_lvTransactions);

                // Fires every second from the start, on a thread-pool thread, but TimerProcess
                // returns at once until StartTimer sets m_bTimerRunning after login.
                m_oTimer = new System.Threading.Timer(TimerProcess, null, 0, 1000);

                //// get the device serial number first (if needed)
                m_sDeviceSerialNumber = m_oAppPreferences.getDeviceId();
                // With no stored serial, or only the placeholder, the scanner activity is started
                // just to read its serial. Its result (ACTIVITYCAPTUREFPSN) saves it and starts
                // MUTask, so startup resumes there rather than below.
                if (string.IsNullOrEmpty(m_sDeviceSerialNumber) || m_sDeviceSerialNumber.Equals(m_sDEFAULTDeviceSerialNumber))
                {
                    Common.logMsg("Connecting to scanner to get serial number");
                    Common.makeToast(this, "Connecting to scanner to acquire serial number...", ToastLength.Short);
                    Intent intent = new Intent(this, typeof(ScannerCaptureIBActivity));
                    intent.PutExtra("GetSerialNumber", true);
                    intent.PutExtra("AllowedFingers", "RI,LI");
                    intent.PutExtra("FPFileNameWSQ", m_sFP1FileNameWSQ);
                    intent.PutExtra("FPFileNameBMP", m_sFP1FileNameBMP);
                    intent.PutExtra("Finger", ((int)Common.Finger.Index_right).ToString());
                    StartActivityForResult(intent, ACTIVITYCAPTUREFPSN);
                    return;
                }

                // mu 
                m_oMUTask = new MainActivity.MUTask(this);
                // Serial already known: MUTask starts now and starts InitTask when it finishes.
                m_oMUTask.Execute();

                Common.makeToast(this, "You are in training mode.  To exit training mode, you must exit this application.", ToastLength.Long);

            }

        }

        private void txtStatusMessageOnTouch(object sender, View.TouchEventArgs e)
        {
            Common.makeToast(this, m_txtStatusMessage.Text, ToastLength.Long);
        }


        void showProgress(bool show)
        {
            Common.setVisible(this, m_oProgressBar, show);
        }

        /// <summary>
        /// Every row may be swiped away.
        /// </summary>
        public bool canDismiss(int position)
        {
            return true;
        }

        /// <summary>
        /// Removing by index is correct only if positions come largest first, e.g. [5, 2] removes 5
        /// and then 2; in ascending order the second index would point at a shifted row. Each row
        /// is deleted from the database before it leaves the list, all under the list lock.
        /// </summary>
        public void onDismiss(ListView listView, int[] reverseSortedPositions)
        {
            lock (m_oTransactions)
            foreach (int position in reverseSortedPositions)
            {
                m_oDataSrc.Delete(m_oTransactions[position]);
                m_oTransactions.RemoveAt(position);
            }
            
            // The adapter is refreshed right away here instead of waiting for the timer and
            // m_bListChanged.
            m_oAdapter.updateData(m_oTransactions);
            m_oAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Back asks for confirmation; only OK finishes the activity, and Cancel leaves timer,
        /// tasks and list running.
        /// </summary>
        public override void OnBackPressed()
        {
            new AlertDialog.Builder(this).SetTitle("Exit Train MobileID?").SetPositiveButton("OK", (senderAlert, args) =>
            {
                this.Finish();
            }).SetNegativeButton("Cancel", (senderAlert, args) =>
            {
            }).Show();
        }
        
        /// <summary>
        /// Stops timer work first, then cancels any task still running, disposes the timer and
        /// closes the database. The null checks matter when OnCreate returned early and never
        /// created the timer, tasks or database.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            StopTimer();
            if (m_oMUTask != null)
            {
                m_oMUTask.Cancel(true);
            }
            if (m_oInitTask != null)
            {
                m_oInitTask.Cancel(true);
            }
            if (m_oSearchTask != null)
            {
                m_oSearchTask.Cancel(true);
            }
            if (m_oTimer != null)
            {
                m_oTimer.Dispose();
            }
            if (m_oDataSrc != null)
            {
                m_oDataSrc.Close();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            
            MenuInflater.Inflate(Resource.Menu.menu_main, menu);

            // Password change and RFP are hidden because training mode offers neither; their
            // handlers only show a notice if reached.
            menu.FindItem(Resource.Id.action_changepassword).SetVisible(false);
            menu.FindItem(Resource.Id.action_rfp).SetVisible(false);

            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Check marks are read fresh from preferences each time the menu is prepared; InitTask
            // calls InvalidateOptionsMenu so this runs again after init.
            menu.FindItem(Resource.Id.action_captureassociation).SetChecked(m_oAppPreferences.getCaptureAssociation());
            menu.FindItem(Resource.Id.action_responsebeep).SetChecked(m_oAppPreferences.getResponseBeep());
            menu.FindItem(Resource.Id.action_responsevibrate).SetChecked(m_oAppPreferences.getResponseVibrate());

            return true;
        }

        /// <summary>
        /// Builds the long-press menu for the pressed row. The Review entry appears only when the
        /// Review Status setting is on, and the row's name, when set, becomes the menu header.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            Transaction oTransaction;

            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
            oTransaction = m_oTransactions[info.Position];
            
            MenuInflater inflater = this.MenuInflater;
            inflater.Inflate(Resource.Menu.menu_maincontext, menu);

            menu.FindItem(Resource.Id.action_review).SetVisible(m_bReviewStatus);

            if (!string.IsNullOrEmpty(oTransaction.getName()))
            {
                menu.SetHeaderTitle(oTransaction.getName());
            }

            
        }

        /// <summary>
        /// The menu position indexes m_oTransactions directly, so this relies on the list and the
        /// adapter holding the same order.
        /// </summary>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;

            m_dLastActivity = DateTime.Now;

            Transaction oTransaction;

            oTransaction = m_oTransactions[info.Position];
            switch (item.ItemId)
            {
                case Resource.Id.action_viewerrmsgs:
                    // Shows the single transaction error if set, otherwise the combined
                    // per-result-type errors; with neither, nothing is shown.
                    if (oTransaction.getError())
                    {
                        Common.makeAlert(this, Common.getAppName(this), "Error (*): " + oTransaction.getErrorMsg());
                    }
                    else if (oTransaction.areAnyError())
                    {
                        Common.makeAlert(this, Common.getAppName(this), "Error (**): " + oTransaction.getAllErrorStr());
                    }
                    return true;
                case Resource.Id.action_timinginfo:
                    // new DateTime(0) marks a time never set, so missing send and response times
                    // are left out of the message.
                    String sTimeMessage = "Captured: " + oTransaction.getDTCaptured().ToString("M/d HH:mm");
                    if (oTransaction.getDTSendStart() != new DateTime(0))
                    {
                        sTimeMessage = sTimeMessage + "\r\nSend start: " + oTransaction.getDTSendStart().ToString("M/d HH:mm");
                    }
                    if (oTransaction.getDTSendComplete() != new DateTime(0))
                    {
                        sTimeMessage = sTimeMessage + "\r\nSend done: " + oTransaction.getDTSendComplete().ToString("M/d HH:mm");
                    }
                    if (oTransaction.areAnyNotPending())
                    {
                        if (oTransaction.getDTResponse() != new DateTime(0))
                        {
                            sTimeMessage = sTimeMessage + "\r\nFirst Response: " + oTransaction.getDTResponse().ToString("M/d HH:mm");
                            DateTime dt = oTransaction.getDTResponse();
                            TimeSpan ts = dt.Subtract(oTransaction.getDTSendStart());

                            // Elapsed time from send start to first response. ts.Seconds and
                            // ts.Minutes are already within 0 to 59 and hours come from truncating
                            // TotalHours, so 1 h 5 min 30 s gives "1 hour 5 minute(s) end-to-end"
                            // and 75 s gives "1 minute 15 second(s) end-to-end"; seconds are
                            // dropped once hours are shown.
                            long lSeconds = ts.Seconds % 60;
                            long lMinutes = ts.Minutes % 60;
                            long lHours = (long)ts.TotalHours;

                            string sTimeToResponse = "";
                            if (lHours > 0)
                            {
                                if (lHours == 1)
                                {
                                    sTimeToResponse = lHours.ToString() + " hour " + lMinutes.ToString() + " minute(s) end-to-end";
                                }
                                else
                                {
                                    sTimeToResponse = lHours.ToString() + " hours " + lMinutes.ToString() + " minute(s) end-to-end";
                                }
                            }
                            else if (lMinutes > 0)
                            {
                                if (lMinutes == 1)
                                {
                                    sTimeToResponse = lMinutes.ToString() + " minute " + lSeconds.ToString() + " second(s) end-to-end";
                                }
                                else
                                {
                                    sTimeToResponse = lMinutes.ToString() + " minutes " + lSeconds.ToString() + " second(s) end-to-end";
                                }
                            }
                            else
                            {
                                sTimeToResponse = lSeconds.ToString() + " seconds end-to-end";
                            }
                            sTimeMessage = sTimeMessage + "\r\n  * " + sTimeToResponse;
                        }
                    }
                    // With more than one result type, a second block reports the time to the
                    // complete response, built the same way from getDTResponseComplete.
                    if (oTransaction.getNumResultTypes() > 1)
                    {
                        if (oTransaction.getResponseComplete())
                        {
                            if (oTransaction.getDTResponseComplete() != new DateTime(0))
                            {
                                sTimeMessage = sTimeMessage + "\r\n\r\nLast Response: " + oTransaction.getDTResponseComplete().ToString("M/d HH:mm");
                                TimeSpan ts = oTransaction.getDTResponseComplete().Subtract(oTransaction.getDTSendStart());

                                long lSeconds = ts.Seconds % 60;
                                long lMinutes = ts.Minutes % 60;
                                long lHours = (long)ts.TotalHours;

                                string sTimeToResponse = "";
                                if (lHours > 0)
                                {
                                    if (lHours == 1)
                                    {
                                        sTimeToResponse = lHours.ToString() + " hour " + lMinutes.ToString() + " minute(s) end-to-end";
                                    }
                                    else
                                    {
                                        sTimeToResponse = lHours.ToString() + " hours " + lMinutes.ToString() + " minute(s) end-to-end";
                                    }
                                }
                                else if (lMinutes > 0)
                                {
                                    if (lMinutes == 1)
                                    {
                                        sTimeToResponse = lMinutes.ToString() + " minute " + lSeconds.ToString() + " second(s) end-to-end";
                                    }
                                    else
                                    {
                                        sTimeToResponse = lMinutes.ToString() + " minutes " + lSeconds.ToString() + " second(s) end-to-end";
                                    }
                                }
                                else
                                {
                                    sTimeToResponse = lSeconds.ToString() + " seconds end-to-end";
                                }
                                sTimeMessage = sTimeMessage + "\r\n  * " + sTimeToResponse;

                            }
                        }
                    }
                    Common.makeAlert(this, Common.getAppName(this), sTimeMessage);
                    return true;
                case Resource.Id.action_viewprints:
                    // The transaction goes to the print viewer as JSON in an extra; nothing comes
                    // back from it.
                    Intent intent = new Intent(this, typeof(ViewPrintsActivity));
                    intent.PutExtra("Transaction", JsonConvert.SerializeObject(oTransaction));
                    StartActivity(intent);
                    return true;
                case Resource.Id.action_resubmit:     
                    // Resubmit resets the flags so PollForSubmissions treats the entry as unsent
                    // on a later tick. It keeps its key, files and list position, and its
                    // result-type count is refreshed from the current setting.
                    oTransaction.setSent(false);
                    oTransaction.setError(false);
                    oTransaction.setNumResultTypes(m_iNumResultTypes);
                    oTransaction.setResponseComplete(false);
                    TransactionUpdate(oTransaction);
                    return true;
                case Resource.Id.action_review:     // Review

                    // Check for Reviewing
                    if (!oTransaction.getSent())
                    {
                        Common.makeAlert(this, Common.getAppName(this), "Please wait for a complete response before reviewing.");
                        return true;
                    }
                    // Check for Reviewing
                    if (oTransaction.getTotalHitCount() == 0)     // if there are no hits
                    {
                        if (!oTransaction.getResponseComplete())  // and waiting for a complete response
                        {
                            Common.makeAlert(this, Common.getAppName(this), "Please wait for a complete response before reviewing.");
                            return true;                          // tell operator "Please wait ..."
                        }
                        // else do not Review, no hits, display message
                        Common.makeAlert(this, Common.getAppName(this), "Review is only allowed for transactions that result in a HIT.");
                        return true;
                    }

                    // Review
                    if (oTransaction.getTotalHitCount() > 0)
                    {
                        m_oTransactionReview = oTransaction;

                        // The review screen also gets the status codes, their descriptions and
                        // their count, as loaded by readServerReviewStatusValues.
                        Intent intentReview = new Intent(this, typeof(ReviewActivity));
                        intentReview.PutExtra("Transaction", JsonConvert.SerializeObject(oTransaction));
                        intentReview.PutExtra("ReviewStatusVals", m_iReviewStatusVals);
                        intentReview.PutExtra("ReviewStatusDescriptions", m_sReviewStatusDescriptions);
                        intentReview.PutExtra("NumReviewStatusValues", m_iNumReviewStatusValues);

                        this.StartActivityForResult(intentReview, ACTIVITYREVIEW);
                        return true;
                    }

                    return true;
                default:
                    return base.OnContextItemSelected(item);
            }
        }
        
        // Menu Option List
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent;

            // Any menu choice counts as activity for auto logoff.
            m_dLastActivity = DateTime.Now;
            switch (item.ItemId)
            {
                case Resource.Id.action_deviceinfo:
                    intent = new Intent(this, typeof(DeviceInfoActivity));
                    StartActivity(intent);
                    return true;
                case Resource.Id.action_testscanner:
                    // The scanner test always offers right and left index and writes to the first
                    // finger's scratch paths. It is started without a request code, so nothing
                    // returns to OnActivityResult.
                    intent = new Intent(this, typeof(ScannerCaptureIBActivity));
                    intent.PutExtra("URL", m_sURL);
                    intent.PutExtra("AllowedFingers", "RI,LI");
                    intent.PutExtra("FPFileNameWSQ", m_sFP1FileNameWSQ);
                    intent.PutExtra("FPFileNameBMP", m_sFP1FileNameBMP);
                    intent.PutExtra("Finger", ((int)Common.Finger.Index_right).ToString());
                    StartActivity(intent);
                    return true;
                case Resource.Id.action_changepassword:
                    Common.makeAlert(this, Common.getAppName(this), "Password not supported in training mode.");
                    return true;
                case Resource.Id.action_transactionretention:
                    // Retention can be changed only after InitTask has finished, because applying
                    // it needs the opened database.
                    if (!m_bInited)
                    {
                        Common.makeAlert(this, Common.getAppName(this), "User not currently logged in.");
                        return true;
                    }
                    intent = new Intent(this, typeof(RetentionActivity));
                    intent.PutExtra("Retention", m_oAppPreferences.getRetention());
                    this.StartActivityForResult(intent, ACTIVITYRETENTION);
                    return true;
                case Resource.Id.action_rfp:   // Reason Fingerprinted ... (RFP)
                    Common.makeAlert(this, Common.getAppName(this), "RFP not supported in training mode.");
                    return true;
                case Resource.Id.action_checkurl:
                    Common.makeAlert(this, Common.getAppName(this), "Check URL not supported in training mode.");
                    return true;
                case Resource.Id.action_captureassociation:
                    // Each toggle flips the stored preference and shows its new state;
                    // OnPrepareOptionsMenu reads the same preferences when the menu is rebuilt.
                    m_oAppPreferences.putCaptureAssociation(!m_oAppPreferences.getCaptureAssociation());
                    item.SetChecked(m_oAppPreferences.getCaptureAssociation());
                    return true;
                case Resource.Id.action_responsebeep:
                    m_oAppPreferences.putResponseBeep(!m_oAppPreferences.getResponseBeep());
                    item.SetChecked(m_oAppPreferences.getResponseBeep());
                    return true;
                case Resource.Id.action_responsevibrate:
                    m_oAppPreferences.putResponseVibrate(!m_oAppPreferences.getResponseVibrate());
                    item.SetChecked(m_oAppPreferences.getResponseVibrate());
                    return true;     
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Only gates TimerProcess through a flag; the System.Threading.Timer keeps firing either
        /// way. Both methods always return 0.
        /// </summary>
        int StartTimer()
        {
            m_bTimerRunning = true;
            return 0;
        }

        int StopTimer()
        {
            m_bTimerRunning = false;
            return 0;
        }
        
        /// <summary>
        /// Runs every second on a thread-pool thread. The two flags make it return at once when
        /// stopped or when the previous tick is still busy; sStep records how far it got so an
        /// exception message names the stage, and UI work is posted through RunOnUiThread.
        /// </summary>
        void TimerProcess(object state)
        {
            string sStep = "a";

            if (m_bTimerProcessing)
            {
                return;
            }
            if (!m_bTimerRunning)
            {
                return;
            }
            m_bTimerProcessing = true;

            try
            {
                sStep = "b";

                // Autologoff Time
                if (m_iAutoLogoffMinutes > 0)       // auto logoff minutes of 0 are ignored
                {
                    // E.g. with 10 minutes and the last activity at 09:00, at 09:10:01 "now minus
                    // 10 minutes" is after 09:00 and the activity finishes. The rest of this tick
                    // still runs after Finish.
                    if (DateTime.Now.AddMinutes(-1 * m_iAutoLogoffMinutes) > m_dLastActivity)
                    {
                        this.Finish();
                    }
                }

                sStep = "c";

                // No new search starts during re-initialization, because InitTask cancels searches
                // and replaces the database connection.
                if (!m_bReInitForRegistration)
                {
                    // Poll for Search results
                    // if search task is running, then ignore this tick
                    if (m_oSearchTask == null)
                    {
                        m_oSearchTask = new SearchTask(this);
                        m_oSearchTask.Execute();
                    }
                }

                sStep = "d";

                // The adapter first receives the current list and is then told to redraw, both
                // queued on the UI thread in that order; the flag is cleared once both are queued.
                if (m_bListChanged)
                {
                    sStep = "d1";

                    // update the ListView
                    RunOnUiThread(() => {
                        m_oAdapter.updateData(m_oTransactions);
                    });

                    sStep = "d2";

                    // redraw the ListView
                    RunOnUiThread(() => {
                        m_oAdapter.NotifyDataSetChanged();
                    });

                    sStep = "d3";

                    m_bListChanged = false;
                }

                sStep = "f";

                // Vibration and sound each follow their own preference, so either, both or neither
                // may fire for one response.
                if (m_bNewResponse)
                {
                    m_bNewResponse = false;
                    if (m_oAppPreferences.getResponseVibrate())
                    {
                        Common.doVibrate(this, 500);
                    }
                    if (m_oAppPreferences.getResponseBeep())
                    {
                        Common.doNotificationSound(this);
                    }
                }

            }
            catch (Exception ex)
            {
                m_sLastError = "Error (TimerProcess." + sStep + "): " + ex.Message;
                Common.setText(this, m_txtStatusMessage, m_sLastError);
                // The processing flag is released on failure too, or every later tick would return
                // at once.
                m_bTimerProcessing = false;
                return;
            }

            m_bTimerProcessing = false;
        }
        
        //mobile id
        [Java.Interop.Export("btnCaptureOne_Click")]
        public void btnCaptureOne_Click(View view)
        {
            // Bound by name from the layout through Export. It resets the activity clock, clears
            // the status line, runs garbage collection, then hands off to doCaptureAssociation; a
            // failure to start is shown as an alert. sStep stays "a" throughout.
            string sStep = "a";
            int iReturn = 0;
            try
            {
                // update autologoff time
                m_dLastActivity = DateTime.Now;

                Common.setText(this, m_txtStatusMessage, "");

                // clear out any unused memory before "are you there?"
                Common.doGC();

                iReturn = doCaptureAssociation();
                if (iReturn != 0)
                {
                    Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                    return;
                }
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (btnCaptureOne." + sStep + "): " + ex.Message;
                Common.setText(this, m_txtStatusMessage, m_sLastError);
                return;
            }

        }

        /// <summary>
        /// Rebuilds the column header row to match the settings: a separator, each result type
        /// caption with separators between them, optional Name and Date captions each preceded by a
        /// separator, and a closing separator. Captions use width 0 with weight 1 so they share
        /// space equally; with two types, date shown and name hidden the row is sep, type 0, sep,
        /// type 1, sep, Date, sep. Returns 1 with m_sLastError set on any exception.
        /// </summary>
        private int doScreenSetup()
        {
            try
            {

                int iNumColumns = m_iNumResultTypes;
                int iWidth = 0;
                int iSeparatorWidth = 4;
                if (m_bShowDateColumn)
                {
                    iNumColumns = iNumColumns + 1;
                }
                if (!m_bHideNameColumn)
                {
                    iNumColumns = iNumColumns + 1;
                }
                // Clearing first keeps a second call, after a device re-init, from doubling the
                // headers.
                m_oLayoutColHeaders.RemoveAllViews();
                
                iWidth = 0;


                View v1 = new View(this);
                LinearLayout.LayoutParams layoutParams2 = new LinearLayout.LayoutParams(iSeparatorWidth, ViewGroup.LayoutParams.MatchParent);
                v1.LayoutParameters = layoutParams2;
                v1.SetBackgroundColor(Android.Graphics.Color.LightGray);
                m_oLayoutColHeaders.AddView(v1);
                for (int i = 0; i < m_iNumResultTypes; i++)
                {
                    TextView txtResultType = new TextView(this);
                    LinearLayout.LayoutParams layoutParams1 = new LinearLayout.LayoutParams(iWidth, ViewGroup.LayoutParams.WrapContent);
                    layoutParams1.Weight = 1.0f;
                    txtResultType.LayoutParameters = layoutParams1;
                    m_oLayoutColHeaders.AddView(txtResultType);
                    Common.setText(this, txtResultType, m_sResultTypes[i]);
                    
                    if (i < m_iNumResultTypes - 1)
                    {
                        View v2 = new View(this);
                        LinearLayout.LayoutParams layoutParams3 = new LinearLayout.LayoutParams(iSeparatorWidth, ViewGroup.LayoutParams.MatchParent);
                        v2.LayoutParameters = layoutParams3;
                        v2.SetBackgroundColor(Android.Graphics.Color.LightGray);
                        m_oLayoutColHeaders.AddView(v2);
                    }
                }

                View v3;
                LinearLayout.LayoutParams layoutParams4;
                
                if (!m_bHideNameColumn)
                {
                    v3 = new View(this);
                    layoutParams4 = new LinearLayout.LayoutParams(iSeparatorWidth, ViewGroup.LayoutParams.MatchParent);
                    v3.LayoutParameters = layoutParams4;
                    v3.SetBackgroundColor(Android.Graphics.Color.LightGray);
                    m_oLayoutColHeaders.AddView(v3);

                    m_colName = new TextView(this);
                    LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(iWidth, ViewGroup.LayoutParams.WrapContent);
                    layoutParams.Weight = 1.0f;
                    m_colName.LayoutParameters = layoutParams;
                    m_oLayoutColHeaders.AddView(m_colName);
                    Common.setText(this, m_colName, "Name");
                }
                if (m_bShowDateColumn)
                {
                    v3 = new View(this);
                    layoutParams4 = new LinearLayout.LayoutParams(iSeparatorWidth, ViewGroup.LayoutParams.MatchParent);
                    v3.LayoutParameters = layoutParams4;
                    v3.SetBackgroundColor(Android.Graphics.Color.LightGray);
                    m_oLayoutColHeaders.AddView(v3);

                    m_colDate = new TextView(this);
                    LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(iWidth, ViewGroup.LayoutParams.WrapContent);
                    layoutParams.Weight = 1.0f;
                    m_colDate.LayoutParameters = layoutParams;
                    m_oLayoutColHeaders.AddView(m_colDate);
                    Common.setText(this, m_colDate, "Date");
                }

                
                v3 = new View(this);
                layoutParams4 = new LinearLayout.LayoutParams(iSeparatorWidth, ViewGroup.LayoutParams.MatchParent);
                v3.LayoutParameters = layoutParams4;
                v3.SetBackgroundColor(Android.Graphics.Color.LightGray);
                m_oLayoutColHeaders.AddView(v3);

                // The list becomes visible only once its headers exist.
                Common.setVisible(this, m_lvTransactions, true);
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doScreenSetup): " + ex.Message;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// With Skip Login set, the configured username is used and capture is enabled at once.
        /// Otherwise LoginActivity gets the identity values and login options, and the flow
        /// continues in OnActivityResult under ACTIVITYLOGIN. Returns 1 only when screen setup or
        /// starting the login activity fails.
        /// </summary>
        private int doLogin()
        {
            int iReturn = 0;
            try
            {
                if (m_bSkipLogin)
                {
                    m_sUsername = m_sSkipLoginUsername;

                    iReturn = doScreenSetup();
                    if (iReturn != 0)
                    {
                        return 1;
                    }

                    Common.setEnabled(this, m_btnCaptureOne, true);
                    this.StartTimer();
                }
                else
                {
                    Intent intent = new Intent(this, typeof(LoginActivity));
                    intent.PutExtra("URL", m_sURL);
                    intent.PutExtra("Machine", m_oAppPreferences.getMachine());
                    intent.PutExtra("MachineType", m_oAppPreferences.getMachineType());
                    intent.PutExtra("DeviceId", m_oAppPreferences.getDeviceId());
                    intent.PutExtra("DeviceType", m_oAppPreferences.getDeviceType());
                    intent.PutExtra("RequireUserFinger", m_bRequireUserFinger);
                    intent.PutExtra("AllowUserFingerEnroll", m_bAllowUserFingerEnroll);
                    intent.PutExtra("UserAllowedFingers", m_sUserAllowedFingers);
                    intent.PutExtra("RememberLastUsername", m_bRememberLastUsername);
                    intent.PutExtra("NoPassword", m_bNoPassword);
                    StartActivityForResult(intent, ACTIVITYLOGIN);
                }
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doLogin): " + ex.Message;
                return 1;
            }
            return 0;
        }


        // capture
        private int doCaptureAssociation()
        {
            // With the capture-association preference on, the association screen runs first and
            // the transaction is created from its result. Otherwise a transaction with empty
            // moniker and description is created here and fingerprint capture starts; its random
            // UUID key later names the transaction's image files.
            int iReturn = 0;
            try
            {
                if (m_oAppPreferences.getCaptureAssociation())
                {
                    Intent intent = new Intent(this, typeof(AssociationActivity));
                    intent.PutExtra("CaptureAssociationPhoto", m_oAppPreferences.getCaptureAssociationPhoto());

                    StartActivityForResult(intent, ACTIVITYASSOCIATION);
                }
                else
                {
                    m_oTransactionNew = new Transaction();
                    m_oTransactionNew.setKey(UUID.RandomUUID().ToString());
                    m_oTransactionNew.setDTCaptured(DateTime.Now);
                    m_oTransactionNew.setMoniker("");
                    m_oTransactionNew.setDescription("");
                    m_oTransactionNew.setSent(false);
                    m_oTransactionNew.setError(false);
                    m_oTransactionNew.setNumResultTypes(m_iNumResultTypes);
                    m_oTransactionNew.setResponseComplete(false);

                    // If starting the scanner fails, the half-built transaction is disposed so
                    // m_oTransactionNew does not linger into the next capture.
                    if (m_bTwoFinger)
                    {
                        iReturn = doCaptureFPs();
                        if (iReturn != 0)
                        {
                            m_oTransactionNew.Dispose();
                            m_oTransactionNew = null;
                            return 1;
                        }
                    }
                    else
                    {
                        iReturn = doCaptureFP1();
                        if (iReturn != 0)
                        {
                            m_oTransactionNew.Dispose();
                            m_oTransactionNew = null;
                            return 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doCaptureAssociation): " + ex.Message;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Opens the standard camera capture intent without an output location, so the result
        /// carries a small bitmap in the "data" extra, which the ACTIVITYASSOCIATIONPHOTO case
        /// reads.
        /// </summary>
        private int doCaptureAssociationPhoto()
        {
            try
            {
                Intent intent = new Intent("android.media.action.IMAGE_CAPTURE");
                this.StartActivityForResult(intent, ACTIVITYASSOCIATIONPHOTO);
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doCaptureAssociationPhoto): " + ex.Message;
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// One scanner run fills both pairs of scratch paths. Only the first finger number is
        /// requested, and the result arrives under ACTIVITYCAPTUREFPS.
        /// </summary>
        private int doCaptureFPs()
        {

            try
            {
                Intent intent = new Intent(this, typeof(ScannerCaptureIBActivity));
                intent.PutExtra("URL", m_sURL);
                intent.PutExtra("AllowedFingers", m_sAllowedFingers);
                intent.PutExtra("FPFileNameWSQ", m_sFP1FileNameWSQ);
                intent.PutExtra("FPFileNameBMP", m_sFP1FileNameBMP);
                intent.PutExtra("FPFileNameWSQ2", m_sFP2FileNameWSQ);
                intent.PutExtra("FPFileNameBMP2", m_sFP2FileNameBMP);
                // modify this for instructions text only
                intent.PutExtra("TwoFinger", m_bTwoFinger);
                intent.PutExtra("Finger", m_iFinger1.ToString());
                StartActivityForResult(intent, ACTIVITYCAPTUREFPS);
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doCaptureFPs): " + ex.Message;
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// First of two single-finger runs; its result in ACTIVITYCAPTUREFP1 starts doCaptureFP2
        /// with the second finger and the second scratch paths.
        /// </summary>
        private int doCaptureFP1()
        {
            try
            {
                Intent intent = new Intent(this, typeof(ScannerCaptureIBActivity));
                intent.PutExtra("URL", m_sURL);
                intent.PutExtra("AllowedFingers", m_sAllowedFingers);
                intent.PutExtra("FPFileNameWSQ", m_sFP1FileNameWSQ);
                intent.PutExtra("FPFileNameBMP", m_sFP1FileNameBMP);
                intent.PutExtra("Finger", m_iFinger1.ToString());
                StartActivityForResult(intent, ACTIVITYCAPTUREFP1);
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doCaptureFP1): " + ex.Message;
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// Second single-finger run; its result in ACTIVITYCAPTUREFP2 completes and inserts the
        /// transaction.
        /// </summary>
        private int doCaptureFP2()
        {
            try
            {
                Intent intent = new Intent(this, typeof(ScannerCaptureIBActivity));
                intent.PutExtra("URL", m_sURL);
                intent.PutExtra("AllowedFingers", m_sAllowedFingers);
                intent.PutExtra("FPFileNameWSQ", m_sFP2FileNameWSQ);
                intent.PutExtra("FPFileNameBMP", m_sFP2FileNameBMP);
                intent.PutExtra("Finger", m_iFinger2.ToString());
                StartActivityForResult(intent, ACTIVITYCAPTUREFP2);
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doCaptureFP2): " + ex.Message;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Passes the transaction as JSON together with the username and the m_bNoCJISData flag.
        /// </summary>
        private int doDisplayRecord(Transaction oTransaction)
        {
            try
            {
                Intent intent = new Intent(this, typeof(DisplayRecordActivity));
                intent.PutExtra("URL", m_sURL);
                intent.PutExtra("No CJIS Data", m_bNoCJISData);
                intent.PutExtra("Username", m_sUsername);
                intent.PutExtra("Transaction", JsonConvert.SerializeObject(oTransaction));
                StartActivityForResult(intent, ACTIVITYDISPLAYRECORD);
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doDisplayRecord): " + ex.Message;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Adds at index 0 so the list stays newest first, which lets count-based retention drop
        /// from the end. The list is marked changed before the database insert, so a failed insert
        /// still leaves the entry in memory while 1 is returned. Retention runs after each insert,
        /// so a new entry can push the oldest one out.
        /// </summary>
        private int TransactionInsert(Transaction oTransaction)
        {
            int iReturn = 0;

            if (oTransaction == null)
            {
                m_sLastError = "oTransaction object is null (TransactionInsert).";
                return 1;
            }

            lock (m_oTransactions)
            m_oTransactions.Insert(0, oTransaction);
            m_bListChanged = true;

            // insert the transaction into the data base
            iReturn = m_oDataSrc.Insert(oTransaction);
            if (iReturn != 0)
            {
                m_sLastError = "Error inserting transaction: " + m_oDataSrc.getLastError();
                return iReturn;
            }

            iReturn = applyTransactionRetention();
            if (iReturn != 0)
            {
                // error is already loaded
                return iReturn;
            }

            return 0;
        }

        /// <summary>
        /// Marks the list for redraw even when the database update fails, then saves the
        /// transaction; list membership is not changed.
        /// </summary>
        private int TransactionUpdate(Transaction oTransaction)
        {
            int iReturn = 0;

            if (oTransaction == null)
            {
                m_sLastError = "oTransaction object is null (TranasctionUpdate).";
                return 1;
            }

            m_bListChanged = true;

            iReturn = m_oDataSrc.Update(oTransaction);
            if (iReturn != 0)
            {
                m_sLastError = "Error updating transaction: " + m_oDataSrc.getLastError();
                return iReturn;
            }
            return 0;
        }

        /// <summary>
        /// Reads the retention preference, either "&lt;n&gt; Hours" or "&lt;n&gt; Transactions",
        /// and trims m_oTransactions and the database to match. Other text, or an hours number that
        /// fails to parse, leaves the default of at most 10 transactions. E.g. "12 Hours" deletes
        /// entries captured 12 or more hours ago, and "10 Transactions" with 12 entries deletes the
        /// last two. Always returns 0.
        /// </summary>
        private int applyTransactionRetention()
        {
            string sRetention = "";
            Transaction oTransaction;

            int iMaxTransactions = 10;
            int iHourRetention = -1;

            bool bTransactionsDeleted = false;

            sRetention = m_oAppPreferences.getRetention();

            if (sRetention.Contains("Hours"))
            {
                sRetention = sRetention.Replace("Hours", "").Trim();
                int.TryParse(sRetention, out iHourRetention);
                // TryParse yields 0 on failure, so only an explicitly negative number reaches the
                // 12-hour fallback; 0 falls through to count-based retention.
                if (iHourRetention < 0)
                {
                    iHourRetention = 12;
                }
            }
            else if (sRetention.Contains("Transactions"))
            {
                sRetention = sRetention.Replace("Transactions", "").Trim();
                int.TryParse(sRetention, out iMaxTransactions);
                if (iMaxTransactions < 0)
                {
                    iHourRetention = 10;
                }
            }

            //hour retention
            lock (m_oTransactions)
            if (iHourRetention > 0)
            {
                int iTransactionIndex = 0;
                TimeSpan ts;
                // The index advances only when nothing was removed, because RemoveAt shifts the
                // next entry into the current slot.
                while (iTransactionIndex < m_oTransactions.Count)
                {
                    oTransaction = m_oTransactions[iTransactionIndex];
                    ts = DateTime.Now.Subtract(oTransaction.getDTCaptured());
                    if (ts.TotalHours >= iHourRetention)
                    {
                        m_oDataSrc.Delete(oTransaction);
                        m_oTransactions.RemoveAt(iTransactionIndex);
                        bTransactionsDeleted = true;
                    }
                    else
                    {
                        iTransactionIndex++;
                    }
                }
            }
            //transaction retention
            else
            {
                // Removal is from the end, which holds the oldest entries because inserts go to
                // index 0.
                while (m_oTransactions.Count > iMaxTransactions)
                {
                    m_oDataSrc.Delete(m_oTransactions[m_oTransactions.Count - 1]);
                    m_oTransactions.RemoveAt(m_oTransactions.Count - 1);
                    bTransactionsDeleted = true;
                }
            }

            // Keeps a change already pending instead of clearing it when nothing was deleted.
            m_bListChanged = (bTransactionsDeleted || m_bListChanged);

            return 0;
        }

        /// <summary>
        /// Single entry point for every child activity result. Each case first clears the status
        /// line and counts as activity, then continues the flow that started the child; the capture
        /// cases dispose m_oTransactionNew on every cancel or failure path.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {

            // clear out any status messages on the status bar
            Common.setText(this, m_txtStatusMessage, "");
            
            // update autologoff time
            m_dLastActivity = DateTime.Now;

            string sResult = "";

            string sMoniker = "";
            string sDescription = "";
            bool bIsInCaptureAssociationPhotoMode;
            string sURLSuffix = "";
            bool bCaptured;
            int iFingerOriginal;
            string sFinger;
            int iReturn = 0;
            string sFileNameNew;
            string sFileNameNew2;
            string sFileNameWSQ;
            string sFileNameWSQ2;

            switch (requestCode)
            {
                // A cancelled update counts as not updated. When updated, the user is told to
                // restart and nothing else runs; otherwise a mandatory update finishes the
                // activity and an optional one continues with InitTask.
                case ACTIVITYMUUPDATE:
                    bool bUpdated = false;
                    if (resultCode == Result.Canceled)
                    {
                        bUpdated = false;
                    }
                    else
                    {
                        bUpdated = data.GetBooleanExtra("Updated", false);
                    }
                    if (bUpdated)
                    {
                        Common.makeAlert(this, Common.getAppName(this), "Application was updated; please restart.");

                    }
                    else
                    {
                        if (m_bMUUpdateRequired)
                        {
                            Common.makeAlert(this, Common.getAppName(this), "The application update is mandatory to continue using this app.");
                            this.Finish();
                            return;
                        }
                        m_oInitTask = new InitTask(this);
                        m_oInitTask.Execute();
                    }
                    break;
                // The new URL is saved and registration is marked unchecked, but the running
                // session keeps its m_sURL until the app starts again.
                case ACTIVITYFIRSTURL:
                    // require the URL from the first time the app is run
                    if (resultCode == Result.Canceled)
                    {
                        Common.makeAlert(this, Common.getAppName(this), "URL is required.");
                        break;
                    }
                    sURLSuffix = data.GetStringExtra("URL");

                    if (string.IsNullOrEmpty(sURLSuffix))
                    {
                        Common.makeAlert(this, Common.getAppName(this), "URL cannot be empty.");
                        break;
                    }

                    m_oAppPreferences.putRegistrationChecked(false);
                    m_oAppPreferences.putURL(sURLSuffix);

                    Common.makeAlert(this, Common.getAppName(this), "URL is now saved." + Environment.NewLine +
                        Environment.NewLine + "Close the app and login again for the URL to take effect.");
                    break;
                // An unchanged URL does nothing. A new one clears registration, truncates the
                // local database and empties the list, then disables capture until the app is
                // restarted.
                case ACTIVITYCHECKURL:
                    if (resultCode == Result.Canceled)
                    {
                        break;
                    }
                    sURLSuffix = data.GetStringExtra("URL");

                    if (string.IsNullOrEmpty(sURLSuffix))
                    {
                        Common.makeAlert(this, Common.getAppName(this), "URL cannot be empty.");
                        break;
                    }
                    if (sURLSuffix.Equals(m_sURL))
                    {
                        break;
                    }

                    m_oAppPreferences.putRegistrationChecked(false);
                    m_oAppPreferences.putURL(sURLSuffix);

                    m_oDataSrc.Truncate();
                    lock (m_oTransactions)
                    m_oTransactions.Clear();
                    m_bListChanged = true;
                    m_oAdapter.updateData(m_oTransactions);
                    m_oAdapter.NotifyDataSetChanged();

                    Common.makeAlert(this, Common.getAppName(this), "URL was changed." + Environment.NewLine +
                        Environment.NewLine + "Close the app and login again for the URL change to take effect.");
                    Common.setEnabled(this, m_btnCaptureOne, false);
                    break;
                case ACTIVITYCAPTUREFP1:
                    Common.doGC();

                    if (resultCode == Result.Canceled)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        break;
                    }
                    
                    // bool.Parse accepts only "True" or "False" in any case and throws otherwise,
                    // so the scanner must always return the Captured extra in that form.
                    bCaptured = bool.Parse(data.GetStringExtra("Captured"));

                    iFingerOriginal = m_iFinger1;  // remember the original finger in case of cancel
                    // The scanner may report a different finger than requested; that finger is
                    // kept for later captures only if it was actually captured.
                    m_iFinger1 = int.Parse(data.GetStringExtra("Finger"));
                    if (bCaptured == false)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        // this finger was not captured so restore the original value in case of cancel
                        m_iFinger1 = iFingerOriginal;
                        break;
                    }

                    // A successful first finger goes straight to the second capture; the
                    // transaction is inserted only once both fingers exist.
                    iReturn = doCaptureFP2();
                    if (iReturn != 0)
                    {
                        Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        // this finger was not captured so restore the original value in case of cancel
                        m_iFinger1 = iFingerOriginal;
                        break;
                    }
                    
                    break;
                case ACTIVITYCAPTUREFP2:
                    Common.doGC();
                    if (resultCode == Result.Canceled)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        break;
                    }
                    
                    bCaptured = bool.Parse(data.GetStringExtra("Captured"));

                    iFingerOriginal = m_iFinger2;  // remember the original finger in case of cancel
                    m_iFinger2 = int.Parse(data.GetStringExtra("Finger"));
                    if (bCaptured == false)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        // this finger was not captured so restore the original value in case of cancel
                        m_iFinger2 = iFingerOriginal;
                        break;
                    }

                    // check to see if the same finger was captured twice
                    if (m_iFinger1 == m_iFinger2)
                    {
                        // When both runs reported the same finger number, the whole transaction is
                        // dropped, so the operator starts again from the capture button.
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        // this finger was not captured so restore the original value in case of cancel
                        m_iFinger2 = iFingerOriginal;
                        Common.makeAlert(this, Common.getAppName(this), "You may not capture the same finger twice.");
                        break;
                    }

                    // A scanner with a different serial starts a registration re-init: the new
                    // serial is held, polling stops, and after the insert InitTask runs again;
                    // InitTask saves the serial to preferences because it differs from the stored
                    // one.
                    if (data.GetBooleanExtra("NewDeviceId", false))
                    {
                        sResult = data.GetStringExtra("DeviceId");
                        m_sDeviceSerialNumber = sResult;
                        m_bReInitForRegistration = true;

                        if (m_oSearchTask != null)
                        {
                            m_oSearchTask.Cancel(true);
                        }
                    }
                    
                    // store 2 fingers
                    sFinger = Common.getFingerLabelTwoCharacter(m_iFinger1) + "," +
                        Common.getFingerLabelTwoCharacter(m_iFinger2);
                    // Saves the pair as two-character labels joined by a comma, the same form the
                    // Fingers setting uses.
                    m_oAppPreferences.putFingers(sFinger);
                    
                    // Scratch files are renamed to names built from the transaction key, e.g. key
                    // K gives K_fp1.BMP, K_fp1.WSQ, K_fp2.BMP and K_fp2.WSQ, so each transaction
                    // keeps its own images and the scratch names are free for the next capture.
                    sFileNameNew = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp1.BMP").AbsolutePath;
                    sFileNameNew2 = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp2.BMP").AbsolutePath;
                    sFileNameWSQ = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp1.WSQ").AbsolutePath;
                    sFileNameWSQ2 = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp2.WSQ").AbsolutePath;

                    new Java.IO.File(m_sFP1FileNameBMP).RenameTo(new Java.IO.File(sFileNameNew));
                    new Java.IO.File(m_sFP1FileNameWSQ).RenameTo(new Java.IO.File(sFileNameWSQ));
                    new Java.IO.File(m_sFP2FileNameBMP).RenameTo(new Java.IO.File(sFileNameNew2));
                    new Java.IO.File(m_sFP2FileNameWSQ).RenameTo(new Java.IO.File(sFileNameWSQ2));

                    m_oTransactionNew.setFinger1(m_iFinger1);
                    m_oTransactionNew.setFinger1FileNameBMP(sFileNameNew);
                    m_oTransactionNew.setFinger1FileNameWSQ(sFileNameWSQ);
                    m_oTransactionNew.setFinger2(m_iFinger2);
                    m_oTransactionNew.setFinger2FileNameBMP(sFileNameNew2);
                    m_oTransactionNew.setFinger2FileNameWSQ(sFileNameWSQ2);

                    // The insert adds the entry to the list and database and applies retention; on
                    // failure the alert shows the database error.
                    iReturn = TransactionInsert(m_oTransactionNew);
                    if (iReturn != 0)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                        break;
                    }

                    // After a device change, capture stays disabled until InitTask finishes and
                    // re-enables it in its OnPostExecute.
                    if (m_bReInitForRegistration)
                    {
                        Common.setEnabled(this, m_btnCaptureOne, false);

                        m_oInitTask = new InitTask(this);
                        m_oInitTask.Execute();
                        break;
                    }

                    break;
                // Two-finger run: it follows the ACTIVITYCAPTUREFP2 path but from a single result,
                // and it has no same-finger check.
                case ACTIVITYCAPTUREFPS:
                    Common.doGC();
                    if (resultCode == Result.Canceled)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        break;
                    }

                    bCaptured = bool.Parse(data.GetStringExtra("Captured"));

                    iFingerOriginal = m_iFinger1;  // remember the original finger in case of cancel
                    m_iFinger1 = int.Parse(data.GetStringExtra("Finger"));
                    if (bCaptured == false)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        // this finger was not captured so restore the original value in case of cancel
                        m_iFinger1 = iFingerOriginal;
                        break;
                    }

                    if (data.GetBooleanExtra("NewDeviceId", false))
                    {
                        sResult = data.GetStringExtra("DeviceId");
                        m_sDeviceSerialNumber = sResult;
                        m_bReInitForRegistration = true;

                        if (m_oSearchTask != null)
                        {
                            m_oSearchTask.Cancel(true);
                        }
                    }

                    // Only the first finger comes back, so the second is taken as the next finger
                    // number; this relies on the finger numbering placing the paired finger one
                    // above the first.
                    m_iFinger2 = m_iFinger1 + 1;

                    // store 2 fingers
                    sFinger = Common.getFingerLabelTwoCharacter(m_iFinger1) + "," +
                        Common.getFingerLabelTwoCharacter(m_iFinger2);
                    m_oAppPreferences.putFingers(sFinger);

                    sFileNameNew = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp1.BMP").AbsolutePath;
                    sFileNameNew2 = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp2.BMP").AbsolutePath;
                    sFileNameWSQ = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp1.WSQ").AbsolutePath;
                    sFileNameWSQ2 = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp2.WSQ").AbsolutePath;

                    new Java.IO.File(m_sFP1FileNameBMP).RenameTo(new Java.IO.File(sFileNameNew));
                    new Java.IO.File(m_sFP1FileNameWSQ).RenameTo(new Java.IO.File(sFileNameWSQ));
                    new Java.IO.File(m_sFP2FileNameBMP).RenameTo(new Java.IO.File(sFileNameNew2));
                    new Java.IO.File(m_sFP2FileNameWSQ).RenameTo(new Java.IO.File(sFileNameWSQ2));

                    m_oTransactionNew.setFinger1(m_iFinger1);
                    m_oTransactionNew.setFinger1FileNameBMP(sFileNameNew);
                    m_oTransactionNew.setFinger1FileNameWSQ(sFileNameWSQ);
                    m_oTransactionNew.setFinger2(m_iFinger2);
                    m_oTransactionNew.setFinger2FileNameBMP(sFileNameNew2);
                    m_oTransactionNew.setFinger2FileNameWSQ(sFileNameWSQ2);

                    iReturn = TransactionInsert(m_oTransactionNew);
                    if (iReturn != 0)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                        break;
                    }

                    if (m_bReInitForRegistration)
                    {
                        Common.setEnabled(this, m_btnCaptureOne, false);

                        m_oInitTask = new InitTask(this);
                        m_oInitTask.Execute();
                        break;
                    }

                    break;
                // Cancel leaves the serial unknown and startup stops here: no MUTask runs, so
                // InitTask and login never start.
                case ACTIVITYCAPTUREFPSN:
                    Common.doGC();

                    // failed to get DID
                    if (resultCode == Result.Canceled)
                    {
                        break;
                    }

                    // The serial is saved before MUTask runs, so later launches skip the scanner
                    // lookup in OnCreate.
                    m_sDeviceSerialNumber = data.GetStringExtra("DeviceId");
                    m_oAppPreferences.putDeviceId(m_sDeviceSerialNumber);

                    // mu 
                    m_oMUTask = new MainActivity.MUTask(this);
                    m_oMUTask.Execute();


                    break;
                // An empty result falls back to "10 Transactions", and the new rule is applied at
                // once to the list and the database.
                case ACTIVITYRETENTION:
                    if (resultCode == Result.Canceled)
                    {
                        break;
                    }

                    sResult = data.GetStringExtra("Retention");
                    if (string.IsNullOrEmpty(sResult))
                    {
                        sResult = "10 Transactions";
                    }
                    m_oAppPreferences.putRetention(sResult);

                    iReturn = applyTransactionRetention();
                    if (iReturn != 0)
                    {
                        Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                        break;
                    }

                    break;
                // Cancel or an empty username closes the activity. On success the header row is
                // built, then either InitTask runs again for a new device or capture is enabled
                // and the timer starts.
                case ACTIVITYLOGIN:
                    if (resultCode == Result.Canceled)
                    {
                        this.Finish();
                        break;
                    }

                    m_sUsername = data.GetStringExtra("Username");
                    if (string.IsNullOrEmpty(m_sUsername))
                    {
                        this.Finish();
                        break;
                    }

                    if (data.GetBooleanExtra("NewDeviceId", false))
                    {
                        sResult = data.GetStringExtra("DeviceId");
                        m_sDeviceSerialNumber = sResult;
                        m_bReInitForRegistration = true;

                        if (m_oSearchTask != null)
                        {
                            m_oSearchTask.Cancel(true);
                        }
                    }

                    iReturn = doScreenSetup();
                    if (iReturn != 0)
                    {
                        Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                        break;
                    }

                    bool bPasswordExpired = data.GetBooleanExtra("PasswordExpired", false);
                    bool bPasswordExpireWarning = data.GetBooleanExtra("PasswordExpireWarning", false);
                    bool bWarning = data.GetBooleanExtra("Warning", false);

                    // In the re-init case InitTask.OnPostExecute enables capture and starts the
                    // timer, so neither is done here.
                    if (m_bReInitForRegistration)
                    {
                        m_oInitTask = new InitTask(this);
                        m_oInitTask.Execute();
                        break;
                    }

                    Common.setEnabled(this, m_btnCaptureOne, true);
                    this.StartTimer();
                    
                    break;
                // Stores the chosen reason; while the RFP setting is on and this is empty,
                // PollForSubmissions submits nothing.
                case ACTIVITYRFP:
                    if (resultCode == Result.Canceled)
                    {
                        break;
                    }

                    sResult = data.GetStringExtra("RFP");
                    if (string.IsNullOrEmpty(sResult))
                    {
                        break;
                    }

                    m_sRFP = sResult;

                    break;
                // A cancelled review changes nothing. Otherwise only the review status value and
                // comment are taken from the returned JSON copy, placed on the list entry kept in
                // m_oTransactionReview, flagged with setSendReviewToServer and saved.
                case ACTIVITYREVIEW:
                    if (resultCode == Result.Canceled)
                    {
                        break;
                    }

                    // this contains the original transaction with the changed object info
                    Transaction oTransactionReview = JsonConvert.DeserializeObject<Transaction>(data.GetStringExtra("Transaction"));

                    // update the current data so we are displaying the right thing
                    m_oTransactionReview.setReviewStatusVal(oTransactionReview.getReviewStatusVal());
                    m_oTransactionReview.setReviewComment(oTransactionReview.getReviewComment());
                    m_oTransactionReview.setSendReviewToServer(true);

                    iReturn = TransactionUpdate(m_oTransactionReview);
                    if (iReturn != 0)
                    {
                        Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                        break;
                    }

                    break;
                // Creates the transaction from the association screen's moniker and description,
                // then goes on to the camera, to the built-in test prints, or to the scanner.
                case ACTIVITYASSOCIATION:
                    if (resultCode == Result.Canceled)
                    {
                        break;
                    }

                    sMoniker = data.GetStringExtra("Moniker");
                    sDescription = data.GetStringExtra("Description");
                    bIsInCaptureAssociationPhotoMode = data.GetBooleanExtra("CapturePhoto", false);

                    m_oTransactionNew = new Transaction();
                    m_oTransactionNew.setKey(UUID.RandomUUID().ToString());
                    m_oTransactionNew.setDTCaptured(DateTime.Now);
                    m_oTransactionNew.setMoniker(sMoniker);
                    m_oTransactionNew.setDescription(sDescription);
                    m_oTransactionNew.setSent(false);
                    m_oTransactionNew.setError(false);
                    m_oTransactionNew.setNumResultTypes(m_iNumResultTypes);
                    m_oTransactionNew.setResponseComplete(false);
                    
                    // The photo choice is stored as a preference, and doCaptureAssociation passes
                    // it back to the association screen next time.
                    if (bIsInCaptureAssociationPhotoMode == true)
                    {
                        m_oAppPreferences.putCaptureAssociationPhoto(true);
                        iReturn = doCaptureAssociationPhoto();
                        if (iReturn != 0)
                        {
                            m_oTransactionNew.Dispose();
                            m_oTransactionNew = null;
                            Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                            break;
                        }
                        break;
                    }

                    m_oAppPreferences.putCaptureAssociationPhoto(false);

                    try
                    {
                        // Moniker and description both "TestFingers", after trimming and in any
                        // case, skip the scanner: two bundled BMP assets are written to the
                        // scratch paths, WSQ versions are made from them, and the transaction is
                        // inserted with right index and left index as its fingers.
                        if (m_oTransactionNew.getMoniker().Trim().Equals("TestFingers", StringComparison.InvariantCultureIgnoreCase) && 
                            m_oTransactionNew.getDescription().Trim().Equals("TestFingers", StringComparison.InvariantCultureIgnoreCase))
                        {
                            byte[] baSource = null;
                            byte[] baTarget = null;

                            // remove any leftover capture files
                            Java.IO.File oFile = new Java.IO.File(m_sFP1FileNameBMP);
                            if (oFile.Exists())
                            {
                                oFile.Delete();
                            }
                            oFile = new Java.IO.File(m_sFP1FileNameWSQ);
                            if (oFile.Exists())
                            {
                                oFile.Delete();
                            }
                            oFile = new Java.IO.File(m_sFP2FileNameBMP);
                            if (oFile.Exists())
                            {
                                oFile.Delete();
                            }
                            oFile = new Java.IO.File(m_sFP2FileNameWSQ);
                            if (oFile.Exists())
                            {
                                oFile.Delete();
                            }

                            try
                            {
                                // Each asset is written as the BMP, decoded to a bitmap,
                                // compressed with WsqUtilities and written as the WSQ; a missing
                                // asset alerts and stops without inserting.
                                iReturn = Common.readAsset(this, "finger2.bmp", ref baTarget, ref m_sLastError);
                                if (iReturn != 0)
                                {
                                    Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                                    break;
                                }
                                Common.writeFile(m_sFP1FileNameBMP, baTarget, ref m_sLastError);
                                BitmapFactory.Options bfactory = new BitmapFactory.Options();
                                Bitmap oBitmap = BitmapFactory.DecodeByteArray(baTarget, 0, baTarget.Length, bfactory);
                                baSource = WsqUtilities.Compress(oBitmap, 2.0f);
                                Common.writeFile(m_sFP1FileNameWSQ, baSource, ref m_sLastError);
                                oBitmap.Dispose();
                                oBitmap = null;
                                baSource = null;

                                iReturn = Common.readAsset(this, "finger7.bmp", ref baTarget, ref m_sLastError);
                                if (iReturn != 0)
                                {
                                    Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                                    break;
                                }
                                Common.writeFile(m_sFP2FileNameBMP, baTarget, ref m_sLastError);
                                bfactory = new BitmapFactory.Options();
                                oBitmap = BitmapFactory.DecodeByteArray(baTarget, 0, baTarget.Length, bfactory);
                                baSource = WsqUtilities.Compress(oBitmap, 2.0f);
                                Common.writeFile(m_sFP2FileNameWSQ, baSource, ref m_sLastError);
                                oBitmap.Dispose();
                                oBitmap = null;
                                baSource = null;
                                
                            }
                            catch(Exception ex)
                            {
                                m_sLastError = "Error (TestFingers): " + ex.Message;
                                Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                                break;
                            }

                            // copy the test BMP and WSQ files into the new one to make sure there is no "old data"
                            sFileNameNew = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp1.BMP").AbsolutePath;
                            sFileNameNew2 = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp2.BMP").AbsolutePath;
                            sFileNameWSQ = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp1.WSQ").AbsolutePath;
                            sFileNameWSQ2 = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + "_fp2.WSQ").AbsolutePath;

                            new Java.IO.File(m_sFP1FileNameBMP).RenameTo(new Java.IO.File(sFileNameNew));
                            new Java.IO.File(m_sFP1FileNameWSQ).RenameTo(new Java.IO.File(sFileNameWSQ));
                            new Java.IO.File(m_sFP2FileNameBMP).RenameTo(new Java.IO.File(sFileNameNew2));
                            new Java.IO.File(m_sFP2FileNameWSQ).RenameTo(new Java.IO.File(sFileNameWSQ2));

                            m_oTransactionNew.setFinger1((int)Common.Finger.Index_right);
                            m_oTransactionNew.setFinger1FileNameBMP(sFileNameNew);
                            m_oTransactionNew.setFinger1FileNameWSQ(sFileNameWSQ);
                            m_oTransactionNew.setFinger2((int)Common.Finger.Index_left);
                            m_oTransactionNew.setFinger2FileNameBMP(sFileNameNew2);
                            m_oTransactionNew.setFinger2FileNameWSQ(sFileNameWSQ2);

                            iReturn = TransactionInsert(m_oTransactionNew);
                            if (iReturn != 0)
                            {
                                m_oTransactionNew.Dispose();
                                m_oTransactionNew = null;
                                Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                                break;
                            }

                            // break here leaves the whole switch, so the scanner capture below is
                            // skipped for test prints.
                            break;
                            
                        }
                    }

                    catch (Exception ex)
                    {
                        m_sLastError = "Error: " + ex.Message;
                        Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                        break;
                    }

                    // Normal path: start the scanner in two-finger or single-finger mode; the
                    // result continues in the matching capture case.
                    if (m_bTwoFinger)
                    {
                        iReturn = doCaptureFPs();
                        if (iReturn != 0)
                        {
                            m_oTransactionNew.Dispose();
                            m_oTransactionNew = null;
                            Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                            break;
                        }
                    }
                    else
                    {
                        iReturn = doCaptureFP1();
                        if (iReturn != 0)
                        {
                            m_oTransactionNew.Dispose();
                            m_oTransactionNew = null;
                            Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                            break;
                        }
                    }
                    break;
                case ACTIVITYASSOCIATIONPHOTO:

                    //take the image from the camera and write the bitmap to file s the transaction can use it as a face photo
                    if (resultCode == Result.Canceled)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        break;
                    }

                    // The photo file name is built from the transaction key, like the fingerprint
                    // files.
                    String sFileName = new Java.IO.File(m_oFilesDir, m_oTransactionNew.getKey() + ".jpg").AbsolutePath;

                    // The camera's "data" extra holds a small bitmap, which is encoded as PNG in
                    // memory and then written to that file.
                    Bitmap bitmap = (Bitmap)data.Extras.Get("data");

                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    bitmap.Compress(Bitmap.CompressFormat.Png, 100, ms);
                    byte[] aData = ms.ToArray();

                    iReturn = Common.writeFile(sFileName, aData, ref m_sLastError);

                    if (iReturn != 0)
                    {
                        m_oTransactionNew.Dispose();
                        m_oTransactionNew = null;
                        Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                        break;
                    }

                    ms.Dispose();
                    ms = null;
                
                    // With the photo path stored on the transaction, fingerprint capture continues
                    // exactly as in the no-photo path.
                    m_oTransactionNew.setAssociationFrontViewFileName(sFileName);

                    if (m_bTwoFinger)
                    {
                        iReturn = doCaptureFPs();
                        if (iReturn != 0)
                        {
                            m_oTransactionNew.Dispose();
                            m_oTransactionNew = null;
                            Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                            break;
                        }
                    }
                    else
                    {
                        iReturn = doCaptureFP1();
                        if (iReturn != 0)
                        {
                            m_oTransactionNew.Dispose();
                            m_oTransactionNew = null;
                            Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                            break;
                        }
                    }

                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        /// <summary>
        /// First background step of startup. RunInBackground requires a device serial and, when a
        /// network is connected, runs checkForUpdate; OnPostExecute shows any error as a toast and
        /// always starts InitTask, so a failed check does not block startup.
        /// </summary>
        public class MUTask : AsyncTask<string, int, int>
        {
            MainActivity m_oActivity;
            string m_sInstallerURL = "";
            int m_iNewVersion;
            bool m_bRequired = false;

            public MUTask(MainActivity oActivity)
            {
                m_oActivity = oActivity;
            }

            protected override int RunInBackground(params string[] @params)
            {
                int iReturn = 0;

                // moved these out of doMUCheck() to catch the errors in OnPostExecute
                if (string.IsNullOrEmpty(m_oActivity.m_sDeviceSerialNumber))
                {
                    m_oActivity.m_sLastError = "Empty serial number returned from Evolution device.";
                    return 1;
                }

                if (Common.IsNetworkConnected(m_oActivity))
                {
                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "Checking for update ...");

                    iReturn = checkForUpdate();
                    if (iReturn != 0)
                    {
                        return 1;
                    }
                }
                
                return 0;
            }

            /// <summary>
            /// Always returns 0, so RunInBackground fails only on an empty serial.
            /// </summary>
            private int checkForUpdate()
            {
                return 0;
            }

            protected override void OnPostExecute(int result)
            {
                // Clearing the reference first tells OnDestroy that no update check is running.
                m_oActivity.m_oMUTask = null;
                if (result != 0)
                {
                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "");
                    Common.makeToast(m_oActivity, m_oActivity.m_sLastError, ToastLength.Short);
                }

                m_oActivity.m_oInitTask = new InitTask(m_oActivity);
                m_oActivity.m_oInitTask.Execute();
            }

            /// <summary>
            /// A cancelled check does not start InitTask.
            /// </summary>
            protected override void OnCancelled()
            {
                m_oActivity.m_oMUTask = null;
                Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "");
            }
        }

        /// <summary>
        /// Loads settings and local data in the background. doInit checks the serial, reads
        /// settings.txt, validates the possible-hit arrays, loads review statuses, opens the
        /// database, loads all transactions and applies retention; OnPostExecute then attaches the
        /// adapter and either finishes a re-init or starts login.
        /// </summary>
        public class InitTask : AsyncTask<string, int, int>
        {
            MainActivity m_oActivity;

            public InitTask(MainActivity oActivity)
            {
                m_oActivity = oActivity;
            }

            protected override int RunInBackground(params string[] @params)
            {
                int iReturn = 0;

                // always cancel the search task/poll before starting Init
                if (m_oActivity.m_oSearchTask != null)
                {
                    m_oActivity.m_oSearchTask.Cancel(true);
                }

                if (m_oActivity.m_bReInitForRegistration)
                {
                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "Reinitializing ...");
                }
                else
                {
                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "Initializing ...");
                }

                iReturn = doInit();
                if (iReturn != 0)
                {
                    return 1;
                }

                return 0;
            }

            private int doInit()
            {
                int iReturn = 0;

                try
                {
                    if (string.IsNullOrEmpty(m_oActivity.m_sDeviceSerialNumber))
                    {
                        m_oActivity.m_sLastError = "Empty serial number returned from Evolution device.";
                        return 1;
                    }
                    // A serial that differs from the stored one is saved, and registration is
                    // marked unchecked.
                    if (!m_oActivity.m_oAppPreferences.getDeviceId().Equals(m_oActivity.m_sDeviceSerialNumber))
                    {
                        m_oActivity.m_oAppPreferences.putRegistrationChecked(false);
                        m_oActivity.m_oAppPreferences.putDeviceId(m_oActivity.m_sDeviceSerialNumber);
                    }

                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "Checking server configuration ...");
                    iReturn = doInitServerSettingsFile();
                    if (iReturn != 0)
                    {
                        m_oActivity.m_sLastError = "Error reading settings file from server: " + Environment.NewLine + m_oActivity.m_sLastError;
                        return iReturn;
                    }
                    
                    // parse prompts and values
                    if (m_oActivity.m_bPossibleHitPrompts && m_oActivity.m_bPossibleHitValues)
                    {
                        // Prompts and values pair up by index, so both lists must be the same
                        // length when both are given; e.g. three prompts with two values fails
                        // init.
                        if (m_oActivity.m_sPossibleHitPrompts.Length != m_oActivity.m_sPossibleHitValues.Length)
                        {
                            m_oActivity.m_sLastError = "Server configuration error for 'Possible Hit' Prompts/Values.";
                            return 1;
                        }
                    }

                    // Review Status Additions
                    iReturn = readServerReviewStatusValues();
                    if (iReturn != 0)
                    {
                        return iReturn;
                    }

                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "Initializing local db ...");
                    // A connection from an earlier init is closed before a new one opens with the
                    // current result-type count.
                    if (m_oActivity.m_oDataSrc != null)
                    {
                        m_oActivity.m_oDataSrc.Close();
                    }
                    m_oActivity.m_oDataSrc = new TransactionDataSrc(m_oActivity);
                    m_oActivity.m_oDataSrc.setNumResultTypes(m_oActivity.m_iNumResultTypes);
                    iReturn = m_oActivity.m_oDataSrc.Open();
                    if (iReturn != 0)
                    {
                        m_oActivity.m_sLastError = "Error opening local db: " + m_oActivity.m_oDataSrc.getLastError();
                        return iReturn;
                    }

                    // RetrieveAll fills the shared list while holding its lock; the lock covers
                    // only this call.
                    lock (m_oActivity.m_oTransactions)
                    iReturn = m_oActivity.m_oDataSrc.RetrieveAll(m_oActivity.m_oTransactions);
                    if (iReturn != 0)
                    {
                        m_oActivity.m_sLastError = "Error reading local db: " + m_oActivity.m_oDataSrc.getLastError();
                        return iReturn;
                    }

                    // cull the transaction list based upon retention settings since we may have new ones with the screen init
                    iReturn = m_oActivity.applyTransactionRetention();
                    if (iReturn != 0)
                    {
                        return iReturn;
                    }
                }
                catch (Exception ex)
                {
                    // ex.ToString includes the stack trace, unlike the other handlers in this
                    // class, which use ex.Message.
                    m_oActivity.m_sLastError = "Error (doInit): " + ex.ToString();
                    return 1;
                }

                return 0;
            }
                        
            private int doInitServerSettingsFile()
            {
                // training mode has no server: the settings file it would deliver is read from the files folder
                Java.IO.File oSettingsFile = new Java.IO.File(m_oActivity.FilesDir, "settings.txt");
                // A missing settings file is not an error; the field defaults stay in force.
                if (!oSettingsFile.Exists())
                {
                    return 0;
                }
                return parseSettingsFile(oSettingsFile.AbsolutePath);
            }

            /// <summary>
            /// Reads the file in pieces split by the platform newline and hands each to
            /// parseSettingsLine. A line that fails leaves its message in m_sLastError and parsing
            /// moves on; only an exception from the file itself returns 1.
            /// </summary>
            private int parseSettingsFile(string sFileName)
            {
                try
                {
                    Java.Util.Scanner scanner = new Java.Util.Scanner(new Java.IO.File(sFileName));
                    scanner.UseDelimiter(Environment.NewLine);
                    while (scanner.HasNext)
                    {
                        parseSettingsLine(scanner.Next());
                    }
                    scanner.Close();
                }
                catch (Exception ex)
                {
                    m_oActivity.m_sLastError = "Error (parseSettingsFile): " + ex.Message;
                    return 1;
                }
                return 0;
            }

            /// <summary>
            /// Splits a "Label: Value" line at colons and keeps the first two pieces, trimmed and
            /// upper-cased, so a value containing a colon keeps only the text before it; e.g. "Skip
            /// Login Username: a:b" gives "A". Lines without a colon and unknown labels are
            /// ignored, while a colon with nothing after it makes the second Next throw, so the
            /// line returns 1.
            /// </summary>
            private int parseSettingsLine(string sLine)
            {
                string sDelimiter = ":";
                Java.Util.Scanner scanner;
                string sLabel = "";
                string sValue = "";

                try
                {
                    if (sLine.Contains(sDelimiter))
                    {
                        scanner = new Java.Util.Scanner(sLine);
                        scanner.UseDelimiter(sDelimiter);
                        sLabel = scanner.Next().Trim().ToUpper();
                        sValue = scanner.Next().Trim().ToUpper();
                        // Sets bool to True if sValue equals "YES" || "TRUE" || "ON"
                        if (sLabel.Equals("Require User Finger", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Flags become true only for ON, YES or TRUE; any other value,
                            // including an empty one, sets them false.
                            m_oActivity.m_bRequireUserFinger = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                               sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                               sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);
                        }
                        else if (sLabel.Equals("Allow User Finger Enroll", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bAllowUserFingerEnroll = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                                   sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                                   sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }
                        else if (sLabel.Equals("User Allowed Fingers", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Finger lists are kept in the upper case they were read in.
                            m_oActivity.m_sUserAllowedFingers = sValue;
                        }
                        else if (sLabel.Equals("Allowed Fingers", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_sAllowedFingers = sValue;
                        }
                        else if (sLabel.Equals("Fingers", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The first entry becomes finger 1 and every later entry overwrites
                            // finger 2, so "RT,RI,RM" leaves RT and RM; the raw value also goes to
                            // preferences.
                            string[] saFingers = sValue.Split(',');
                            string sFinger = "";
                            m_oActivity.m_oAppPreferences.putFingers(sValue);
                            for(int i = 0; i < saFingers.Length; i++)
                            {
                                sFinger = saFingers[i].Trim();
                                if(i == 0)
                                {
                                    m_oActivity.m_iFinger1 = Common.getFingerNumberByLabelTwoCharacter(sFinger);
                                }
                                else
                                {
                                    m_oActivity.m_iFinger2 = Common.getFingerNumberByLabelTwoCharacter(sFinger);
                                }
                            }
                        }
                        else if (sLabel.Equals("Register Machine Only", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bRegisterMachineOnly = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                                 sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                                 sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }   // Peels the Name Col off list view
                        else if (sLabel.Equals("Android Hide Name Column", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bHideNameColumn = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                            sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                            sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }   // Peels the Date Col off list view
                        else if (sLabel.Equals("Android Show Date Column", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bShowDateColumn = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                            sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                            sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }
                        else if (sLabel.Equals("Auto Logoff Minutes", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // TryParse sets 0 on bad input, which turns auto logoff off.
                            int.TryParse(sValue, out m_oActivity.m_iAutoLogoffMinutes);
                        }
                        else if (sLabel.Equals("Review Status", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bReviewStatus = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                          sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                          sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }
                        else if (sLabel.Equals("Review Status Active Mode", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bReviewStatusActiveMode = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                                    sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                                    sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                            //Possible Hit Mode
                        }
                        else if (sLabel.Equals("Possible Hit Prompt", StringComparison.InvariantCultureIgnoreCase) ||
                                 sLabel.Equals("Possible Hit Prompts", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bPossibleHitPrompts = true;
                            // Split on commas and trimmed, so "A, B" becomes "A" and "B"; doInit
                            // checks that the count matches the values list.
                            m_oActivity.m_sPossibleHitPrompts = sValue.Split(',');
                            //here we trim the array we just parsed

                            for (int j = 0; j < m_oActivity.m_sPossibleHitPrompts.Length; j++)
                            {
                                m_oActivity.m_sPossibleHitPrompts[j] = m_oActivity.m_sPossibleHitPrompts[j].Trim();
                            }
                        }
                        else if (sLabel.Equals("Possible Hit Value", StringComparison.InvariantCultureIgnoreCase) ||
                                 sLabel.Equals("Possible Hit Values", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bPossibleHitValues = true;
                            m_oActivity.m_sPossibleHitValues = sValue.Split(',');
                            //here we trim the array we just parsed
                            for (int j = 0; j < m_oActivity.m_sPossibleHitValues.Length; j++)
                            {
                                m_oActivity.m_sPossibleHitValues[j] = m_oActivity.m_sPossibleHitValues[j].Trim();
                            }


                        }
                        else if (sLabel.Equals("Skip Login", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bSkipLogin = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                       sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                       sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }
                        else if (sLabel.Equals("Skip Login Username", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_sSkipLoginUsername = sValue;

                        }
                        else if (sLabel.Equals("No CJIS Data", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bNoCJISData = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                        sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                        sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }
                        else if (sLabel.Equals("Remember Last Username", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bRememberLastUsername = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                                  sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                                  sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }
                        else if (sLabel.Equals("No Password", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bNoPassword = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                        sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                        sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }
                        else if (sLabel.Equals("Search Queue", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bSearchQueue = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                         sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                         sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);

                        }   // RFP
                        else if (sLabel.Equals("RFP", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_oActivity.m_bRFP = sValue.Equals("ON", StringComparison.InvariantCultureIgnoreCase) ||
                                                 sValue.Equals("YES", StringComparison.InvariantCultureIgnoreCase) ||
                                                 sValue.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);
                        }
                        // Closed only on the path that created the scanner.
                        scanner.Close();
                    }
                }
                catch (Exception ex)
                {
                    m_oActivity.m_sLastError = "Error (parseSettingsLine): " + ex.Message;
                    return 1;
                }
                return 0;
            }


            // This method will load the Review status values
            private int readServerReviewStatusValues()
            {
                // Training mode uses three fixed codes paired by index with their descriptions;
                // the count follows the code array's length.
                try
                {
                    m_oActivity.m_iReviewStatusVals = new int[] { 1, 2, 0 };                                 // Status values
                    m_oActivity.m_sReviewStatusDescriptions = new string[] { "Arrested YES", "Arrested NO", "Unknown" };  // Gets the description from the values above

                    m_oActivity.m_iNumReviewStatusValues = m_oActivity.m_iReviewStatusVals.Length;
                }
                catch (Exception ex)
                {
                    m_oActivity.m_sLastError = "Error (readServerReviewStatusValues): " + ex.Message;
                    return 1;
                }
                return 0;
            }

            /// <summary>
            /// Clears the task reference and the progress bar. On success it attaches a new adapter
            /// over the shared list with the current column settings, refreshes the menu and marks
            /// init done, then either completes a device re-init (header rebuild, capture enabled,
            /// timer started) or goes to doLogin. On failure it alerts with the stored device ID,
            /// the error and the URL.
            /// </summary>
            protected override void OnPostExecute(int result)
            {
                m_oActivity.m_oInitTask = null;
                m_oActivity.showProgress(false);
                int iReturn = 0;

                if (result == 0)
                {
                    m_oActivity.m_oAdapter = new TransactionAdapter(m_oActivity, m_oActivity.m_oTransactions);
                    m_oActivity.m_oAdapter.setNumResultTypes(m_oActivity.m_iNumResultTypes);
                    m_oActivity.m_oAdapter.setResultTypes(m_oActivity.m_sResultTypes);
                    m_oActivity.m_oAdapter.setHideNameColumn(m_oActivity.m_bHideNameColumn);
                    m_oActivity.m_oAdapter.setShowDateColumn(m_oActivity.m_bShowDateColumn);
                    m_oActivity.m_lvTransactions.Adapter = m_oActivity.m_oAdapter;
                    m_oActivity.InvalidateOptionsMenu();

                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "Initialization complete");

                    m_oActivity.m_bInited = true;

                    if (m_oActivity.m_bReInitForRegistration)
                    {
                        m_oActivity.m_bReInitForRegistration = false;

                        Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "");

                        iReturn = m_oActivity.doScreenSetup();
                        if (iReturn != 0)
                        {
                            Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, m_oActivity.m_sLastError);
                            return;
                        }
                        Common.setEnabled(m_oActivity, m_oActivity.m_btnCaptureOne, true);
                        m_oActivity.StartTimer();

                        return;
                    }

                    iReturn = m_oActivity.doLogin();
                    if (iReturn != 0)
                    {
                        Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, m_oActivity.m_sLastError);
                        return;
                    }

                }
                else
                {
                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "");
                    Common.makeAlert(m_oActivity,
                        Common.getAppName(m_oActivity) + ": DID - " + m_oActivity.m_oAppPreferences.getDeviceId(),
                        m_oActivity.m_sLastError + Environment.NewLine + Environment.NewLine +
                            "URL:" + Environment.NewLine + m_oActivity.m_sURL);
                }
            }

            /// <summary>
            /// Cancellation clears state like a finish and shows an alert unless m_bCheckInit is
            /// set.
            /// </summary>
            protected override void OnCancelled()
            {
                m_oActivity.m_oInitTask = null;
                m_oActivity.showProgress(false);
                Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, "");

                if (!m_oActivity.m_bCheckInit)
                {
                    Common.makeAlert(m_oActivity, Common.getAppName(m_oActivity), "Init Cancelled");
                }
            }
        }

        /// <summary>
        /// One poll per timer tick. RunInBackground first applies simulated responses to sent
        /// transactions, then submits at most one unsent transaction; OnPostExecute clears the task
        /// reference so the next tick can start another, and shows an error from either step on the
        /// status line.
        /// </summary>
        public class SearchTask : AsyncTask<string, int, int>
        {
            MainActivity m_oActivity;

            public SearchTask(MainActivity oActivity)
            {
                m_oActivity = oActivity;
            }

            protected override int RunInBackground(params string[] @params)
            {
                int iReturn = 0;
                // Reset at the start of each run so only this run's failure is reported.
                m_oActivity.m_bError = false;

                // No polling without a device ID, or without a user unless login is skipped; this
                // still counts as success.
                if (string.IsNullOrEmpty(m_oActivity.m_oAppPreferences.getDeviceId()) || (string.IsNullOrEmpty(m_oActivity.m_sUsername) && !m_oActivity.m_bSkipLogin))
                {
                    return 0;
                }

                iReturn = PollForResults();
                if (iReturn != 0)
                {
                    m_oActivity.m_bError = true;
                    return 1;
                }

                iReturn = PollForSubmissions();
                if (iReturn != 0)
                {
                    m_oActivity.m_bError = true;
                    return 1;
                }

                return 0;
            }

            /// <summary>
            /// Walks the whole list under its lock. For each sent transaction whose response is
            /// incomplete it applies DoOneResponse, marks it complete once some type answered and
            /// none remain pending, and when the pending count changed it flags a new hit, saves it
            /// and sets m_bNewResponse.
            /// </summary>
            private int PollForResults()
            {
                Transaction oTransaction = null;

                int iPendingBefore = 0;
                int iPendingAfter = 0;
                int iReturn = 0;

                try
                {
                    lock (m_oActivity.m_oTransactions)
                    for (int i = 0; i < m_oActivity.m_oTransactions.Count; i++)
                    {
                        oTransaction = m_oActivity.m_oTransactions[i];

                        iPendingBefore = oTransaction.getCountPending();
                        iPendingAfter = iPendingBefore;

                        if (oTransaction.getSent() && oTransaction.getResponseComplete() == false)
                        {
                            iReturn = DoOneResponse(oTransaction);
                            if (iReturn == 0)
                            {
                                iPendingAfter = oTransaction.getCountPending();

                                // Completion needs at least one answered type and no pending ones,
                                // and is stamped with the current time.
                                if (oTransaction.areAnyNotPending() && iPendingAfter == 0)
                                {
                                    oTransaction.setResponseComplete(true);
                                    oTransaction.setDTResponseComplete(DateTime.Now);
                                }

                            }
                            else
                            {
                                // A failure is recorded on the transaction in memory; with the
                                // pending count unchanged it is not saved in this pass.
                                oTransaction.setErrorMsg(m_oActivity.m_sLastError);
                                oTransaction.setError(true);
                            }

                            if (oTransaction.getSent() && iPendingBefore != iPendingAfter)
                            {
                                oTransaction.setNewHit(true);

                                // this is so both the single and call responses have a first response time
                                if ((m_oActivity.m_iNumResultTypes - iPendingBefore) == 0)
                                {
                                    // Only the first answer after sending gets this stamp: with 2
                                    // result types and 2 pending before, 2 - 2 = 0; a later answer
                                    // with 1 pending before gives 1 and keeps the first time.
                                    oTransaction.setDTResponse(DateTime.Now);
                                }

                                // pass in the updated Transaction, which will now have the attribute New Hit set to true
                                iReturn = m_oActivity.TransactionUpdate(oTransaction);
                                if (iReturn != 0)
                                {
                                    return 1;
                                }
                                m_oActivity.m_bNewResponse = true;
                            }
                        }                     
                    }
                }  
                catch (Exception ex)
                {
                    m_oActivity.m_sLastError = "Error (PollForResults): " + ex.Message;
                    return 1;
                }
                return 0;
            }

            /// <summary>
            /// Builds a response from the training search key. Both result types are set answered
            /// and successful; hit counts follow the matching constant (Hit and HitWithImage give 1
            /// and 0, NoHitRISCHit 0 and 1, HitRISCHit 1 and 1, NoHit or any other key 0 and 0),
            /// and possible-hit counts are all zero. A non-numeric key makes int.Parse throw, and
            /// the method returns 1.
            /// </summary>
            private int DoOneResponse(Transaction oTransaction)
            {
                string[] sResultTypes = new string[m_oActivity.m_iNumResultTypes];
                bool[] bPendingTypes = new bool[m_oActivity.m_iNumResultTypes];
                int[] iHitCounts = new int[m_oActivity.m_iNumResultTypes];
                bool[] bSuccessTypes = new bool[m_oActivity.m_iNumResultTypes];
                string[] sResultTypeErrorStr = new string[m_oActivity.m_iNumResultTypes];

                string[] saFields = new string[0];
                string[] saValues = new string[0];

                int iNumFields = 0;

                try
                {                    
                    // trainingmode results here
                    bPendingTypes[0] = false;
                    bPendingTypes[1] = false;
                    sResultTypes[0] = "Local";
                    sResultTypes[1] = "FBI";
                    bSuccessTypes[0] = true;
                    bSuccessTypes[1] = true;
                    if(bPendingTypes[0] == false)
                    {
                        if(int.Parse(oTransaction.getSearchKey()) == Constants.m_iTrainingResponseNoHit)
                        {
                            iHitCounts[0] = 0;
                            iHitCounts[1] = 0;
                        }
                        else if(int.Parse(oTransaction.getSearchKey()) == Constants.m_iTrainingResponseHit)
                        {
                            iHitCounts[0] = 1;
                            iHitCounts[1] = 0;
                        }
                        else if(int.Parse(oTransaction.getSearchKey()) == Constants.m_iTrainingResponseHitWithImage)
                        {
                            iHitCounts[0] = 1;
                            iHitCounts[1] = 0;
                        }
                        else if(int.Parse(oTransaction.getSearchKey()) == Constants.m_iTrainingResponseNoHitRISCHit)
                        {
                            iHitCounts[0] = 0;
                            iHitCounts[1] = 1;
                        }
                        else if(int.Parse(oTransaction.getSearchKey()) == Constants.m_iTrainingResponseHitRISCHit)
                        {
                            iHitCounts[0] = 1;
                            iHitCounts[1] = 1;
                        }
                    }
                    
                    // set actual data values back into the transaction object
                    oTransaction.setPending(bPendingTypes);
                    oTransaction.setNumHits(iHitCounts);
                    oTransaction.setResultTypeSuccess(bSuccessTypes);
                    oTransaction.setResultTypeErrorStr(sResultTypeErrorStr);

                    // count of possible hits
                    int[] iNumPossibleHits = new int[m_oActivity.m_iNumResultTypes];
                    Arrays.Fill(iNumPossibleHits, 0);
                    oTransaction.setNumPossibleHits(iNumPossibleHits);

                    // With any hit, the training fields for this key are fetched, and the value
                    // under "Name" or "Name:" becomes the transaction name unless m_bNoCJISData is
                    // set.
                    if (oTransaction.getTotalHitCount() > 0)
                    {
                        Common.FetchTrainingHit(
                        int.Parse(oTransaction.getSearchKey()), 
                        1, 
                        ref saFields, 
                        ref saValues);
                        iNumFields = saFields.Length;

                        if (!m_oActivity.m_bNoCJISData)
                        {
                            for (int j = 0; j < iNumFields; j++)
                            {
                                if (saFields[j].Equals("Name", StringComparison.InvariantCultureIgnoreCase) ||
                                    saFields[j].Equals("Name:", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    oTransaction.setName(saValues[j]);
                                    break;
                                }
                            }
                        }
                        oTransaction.setNumPossibleHits(iNumPossibleHits);
                    }
                }
                catch (Exception ex)
                {
                    m_oActivity.m_sLastError = "Error (DoOneResponse): " + ex.Message;
                    return 1;
                }
                return 0;
            }

            /// <summary>
            /// Finds the first unsent transaction in list order, which is newest first, and submits
            /// it; the loop always stops after one, so at most one transaction goes per tick. With
            /// RFP on and no reason chosen nothing is submitted, and a toast repeats at most every
            /// m_iEmptyRFPMessageSeconds.
            /// </summary>
            private int PollForSubmissions()
            {
                Transaction oTransaction = null;
                bool[] bPending = new bool[m_oActivity.m_iNumResultTypes];

                int iReturn = 0;

                try
                {
                    lock (m_oActivity.m_oTransactions)
                    for (int i = 0; i < m_oActivity.m_oTransactions.Count; i++)
                    {
                        oTransaction = m_oActivity.m_oTransactions[i];

                        if (oTransaction.getSent() == false)
                        {
                           if(m_oActivity.m_bRFP)
                            {
                                if(string.IsNullOrEmpty(m_oActivity.m_sRFP))
                                {
                                    // E.g. with 30 seconds and the last toast at 10:00:00, the
                                    // next one can show after 10:00:30.
                                    if (DateTime.Now.AddSeconds(-1 * m_oActivity.m_iEmptyRFPMessageSeconds) > m_oActivity.m_dLastEmptyRFPMessage)
                                    {
                                        Common.makeToast(
                                            m_oActivity,
                                            "You must select an RFP (Menu->Reason Fingerprinted...) before submissions will work.",
                                            ToastLength.Short);

                                        m_oActivity.m_dLastEmptyRFPMessage = DateTime.Now;
                                    }

                                    break;
                                }
                            }

                                
                            // Send start is stamped before submitting, so the timing view measures
                            // from here.
                            oTransaction.setDTSendStart(DateTime.Now);

                            iReturn = DoOneSubmission(oTransaction);
                            if (iReturn == 0)
                            {
                                // Success marks it sent with every result type pending and the
                                // response incomplete; PollForResults runs before this method, so
                                // it takes the entry up on the next tick.
                                oTransaction.setSent(true);
                                Arrays.Fill(bPending, true);
                                oTransaction.setPending(bPending);
                                oTransaction.setResponseComplete(false);
                                oTransaction.setDTSendComplete(DateTime.Now);
                            }
                            else
                            {
                                oTransaction.setErrorMsg( m_oActivity.m_sLastError);
                                oTransaction.setError(true);
                            }
                            
                            // update the transaction to reflect it's been sent - or errors happened
                            iReturn = m_oActivity.TransactionUpdate(oTransaction);
                            if (iReturn != 0)
                            {
                                return 1;
                            }

                            break;

                        }
                    }
                }
                catch (Exception ex)
                {
                    m_oActivity.m_sLastError = "Error (PollForSubmissions): " + ex.Message;
                    return 1;
                }
                return 0;

            }

            /// <summary>
            /// Reads both WSQ files, returning their read error if either fails, waits one second,
            /// then gives the transaction the next training key.
            /// </summary>
            private int DoOneSubmission(Transaction oTransaction)
            {
                //  search values
                byte[] abFinger1 = new byte[0];
                byte[] abFinger2 = new byte[0];
                string sTransmissionIdSNumeric = "";

                int iReturn = 0;

                try
                {
                    // load the previously captured fp file - when the transaction is saved, the temp files are moved into the transaction name file format
                    iReturn = Common.readFile(oTransaction.getFinger1FileNameWSQ(), ref abFinger1, ref m_oActivity.m_sLastError);
                    if (iReturn != 0)
                    {
                        m_oActivity.m_sLastError = "Error reading fp file for submit: " + m_oActivity.m_sLastError;
                        return iReturn;
                    }

                    iReturn = Common.readFile(oTransaction.getFinger2FileNameWSQ(), ref abFinger2, ref m_oActivity.m_sLastError);
                    if (iReturn != 0)
                    {
                        m_oActivity.m_sLastError = "Error reading fp file for submit: " + m_oActivity.m_sLastError;
                        return iReturn;
                    }


                    System.Threading.Thread.Sleep(1000);
                    iReturn = 0;
                    
                    // The counter counts up and returns to 0 after passing
                    // Constants.m_iTrainingResponseMAX, so keys run 0, 1, and so on up to that
                    // maximum, then 0 again, and each capture gets the next canned outcome in
                    // turn.
                    sTransmissionIdSNumeric = m_oActivity.m_iTrainingHitToReturn.ToString();
                    m_oActivity.m_iTrainingHitToReturn++;
                    if( m_oActivity.m_iTrainingHitToReturn > Constants.m_iTrainingResponseMAX)
                    {
                        m_oActivity.m_iTrainingHitToReturn = 0;
                    }
                    oTransaction.setSearchKey(sTransmissionIdSNumeric);
                }
                catch (Exception ex)
                {
                    m_oActivity.m_sLastError = "Error (DoOneSubmission): " + ex.Message;
                    return 1;
                }
                return 0;
            }

            /// <summary>
            /// Clearing the reference is what lets TimerProcess start the next search.
            /// </summary>
            protected override void OnPostExecute(int result)
            {
                m_oActivity.m_oSearchTask = null;
                m_oActivity.showProgress(false);

                if (m_oActivity.m_bError)
                {
                    Common.setText(m_oActivity, m_oActivity.m_txtStatusMessage, m_oActivity.m_sLastError);
                    m_oActivity.m_bError = false;
                }
            }
            /// <summary>
            /// A cancelled search only clears its reference, so a new one can start on a later tick
            /// once re-init has finished.
            /// </summary>
            protected override void OnCancelled()
            {
                m_oActivity.m_oSearchTask = null;
            }
        }
    }
}
