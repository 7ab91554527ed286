/*
 * Runs a login screen that returns a username and status flags to the activity that started it.
 * Sign-in either validates the typed credentials directly or first launches a fingerprint capture
 * activity and continues in OnActivityResult once the capture file is written. attemptLogin starts
 * a UserLoginTask, which checks the credentials off the UI thread using fields the activity set
 * just before. Its OnPostExecute then either finishes with Result.Ok and result extras or shows
 * the error on the form. showProgress and the animator callbacks cross-fade the form and status
 * views while a task runs.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Animation;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Java.IO;

using Android.Provider;

namespace TrainMobileID
{
	[Activity (Label = "LoginActivity"
        , ParentActivity = typeof(MainActivity)
        , Theme = "@style/AppTheme"
        , ScreenOrientation = ScreenOrientation.SensorPortrait
        , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize
    )]			
	public class LoginActivity : Activity, Animator.IAnimatorListener
    {
        /// <summary>
        /// Supplies the last username, the logon finger and the maintenance password, and stores
        /// the last username after a successful login.
        /// </summary>
        private AppPreferences m_oAppPreferences;

        // UI references.
        private EditText m_txtUsername;
        private EditText m_txtPassword;
        private View m_oLoginFormView;
        private View m_oLoginStatusView;
        private Button m_btnSignIn;
        private TextView m_btnEnrollFinger;
        private TextView m_txtInstructions;

        /// <summary>
        /// Target state of the most recent showProgress call; OnAnimationEnd reads it to set the
        /// final visibility of both views.
        /// </summary>
        private bool m_bShow;
	    private bool m_bRememberLastUsername;
        private bool m_bNoPassword;
        /// <summary>
        /// Snapshot of the trimmed username field taken in attemptLogin. The background task reads
        /// it and may shorten it, and the result intent returns it.
        /// </summary>
        private string m_sUsername;
        private string m_sPassword;
        /// <summary>
        /// When set, the result intent also carries NewDeviceId and DeviceId.
        /// </summary>
        private bool m_bNewDeviceId;
        private string m_sNewDeviceId = String.Empty;
        private string m_sURL = "";
        private bool m_bRequireUserFinger;
        private bool m_bPasswordExpired;
        private string m_sPasswordExpiredMsg = "";
        private bool m_bPasswordExpireWarning;
        private string m_sPasswordExpireWarningMsg = "";
        private bool m_bWarning;
        private string m_sWarningMsg = "";
        private bool m_bAllowUserFingerEnroll;
        private string m_sUserAllowedFingers = "";
        private int[] m_iUserEnrolledFingers;
        private int m_iNumUserEnrolledFingers;
        private int m_iUserFinger;

        /// <summary>
        /// Message from the latest failing helper (capture launch, file read, doLogin), shown in
        /// alerts or copied into m_sLoginError.
        /// </summary>
        private string m_sLastError = "";
        /// <summary>
        /// Error text that the task completion handlers show on the password field or in the
        /// instructions view.
        /// </summary>
        private string m_sLoginError = "";
        /// <summary>
        /// Absolute paths under the app's files directory, built in OnCreate; the scanner activity
        /// receives both, and the WSQ file is read back after capture.
        /// </summary>
        private string m_sFP1FileNameBMP = "";
        private string m_sFP1FileNameWSQ = "";
        private Java.IO.File m_oFilesDir;
        /// <summary>
        /// Request code given to StartActivityForResult in doCaptureFP and matched in
        /// OnActivityResult to recognize the capture reply.
        /// </summary>
        private static int ACTIVITYCAPTUREFP = 61;
        /// <summary>
        /// Raw bytes of the captured WSQ fingerprint file, filled by Common.readFile before
        /// attemptLogin runs.
        /// </summary>
        private byte[] m_oWSQ;


        /// <summary>
        /// Reads the launch options from intent extras, so the caller decides whether a finger is
        /// required, whether a password is used and whether the last username is remembered.
        /// </summary>
        protected override void OnCreate (Bundle savedInstanceState)
		{
            base.OnCreate(savedInstanceState);
            ActionBar.Title = Common.getAppName(this);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.activity_login);

			// Set up the login form.
            m_oAppPreferences = new AppPreferences(this);
			m_sURL = Intent.GetStringExtra("URL");
			m_bRequireUserFinger = Intent.GetBooleanExtra("RequireUserFinger", false);
			m_bAllowUserFingerEnroll = Intent.GetBooleanExtra("AllowUserFingerEnroll", false);
			m_sUserAllowedFingers = Intent.GetStringExtra("UserAllowedFingers");
			m_bRememberLastUsername = Intent.GetBooleanExtra("RememberLastUsername", false);
			m_bNoPassword = Intent.GetBooleanExtra("NoPassword", false);

		    // Both fingerprint paths must exist before any capture starts, because the scanner
		    // activity writes to them and OnActivityResult reads the WSQ one.
		    m_oFilesDir = FilesDir;
            m_sFP1FileNameBMP = new Java.IO.File(m_oFilesDir, "fp1.bmp").AbsolutePath;
            m_sFP1FileNameWSQ = new Java.IO.File(m_oFilesDir, "fp1.wsq").AbsolutePath;

            m_txtUsername = FindViewById<EditText> (Resource.Id.txtUsername);
			m_txtPassword = FindViewById<EditText> (Resource.Id.txtPassword);
			// Pressing Done on the soft keyboard in the password field submits the form through
			// HandleEditorAction.
			m_txtPassword.EditorAction += HandleEditorAction;

			m_btnSignIn = FindViewById<Button> (Resource.Id.btnSignIn);
			m_btnEnrollFinger = FindViewById<Button> (Resource.Id.btnEnrollFinger);
			m_txtInstructions = FindViewById<TextView> (Resource.Id.txtInstructions);

			m_oLoginFormView = FindViewById (Resource.Id.login_form);
			m_oLoginStatusView = FindViewById (Resource.Id.login_status);
			if(m_bRequireUserFinger)
			{
                Common.setText(this, m_btnSignIn, "Sign in w/ Finger");
            }

			// A remembered username only prefills the field. Focus moves to the password when a
			// password is expected, so the user can type it straight away.
			if(m_bRememberLastUsername)
			{
				if(!String.IsNullOrEmpty(m_oAppPreferences.getLastUsername()))
				{
                    Common.setText(this, m_txtUsername, m_oAppPreferences.getLastUsername());
                    if(!m_bNoPassword)
                    {
                        m_txtPassword.RequestFocus();
                    }
				}
			}

			// In no-password mode the field is hidden, so the password snapshot is whatever the
			// hidden field holds, normally empty.
			if(m_bNoPassword)
			{
                Common.setVisible(this, m_txtPassword, false);
            }
		}

		/// <summary>
		/// Marks the event handled only for the Done action, so other editor actions keep their
		/// default behaviour.
		/// </summary>
		private void HandleEditorAction (object sender, TextView.EditorActionEventArgs e)
		{
			e.Handled = false;

			if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
			{
				// Passing null is fine because btnSignIn_Click never reads its view argument.
				btnSignIn_Click (null);

				e.Handled = true;
			}
		}

		// menu-bar stuff
		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.menu_login, menu);
			return true;
		}

        public override bool OnOptionsItemSelected (IMenuItem item)
		{
            Intent csIntent;

            int id = item.ItemId;
			switch(id)
			{
				// The action-bar up arrow behaves like Cancel, returning Result.Canceled instead
				// of navigating to the parent.
				case Android.Resource.Id.Home:
					btnCancel_Click (null);
					return true;

				case Resource.Id.action_deviceinfo:
                    csIntent = new Intent(this, typeof(DeviceInfoActivity));
                    StartActivity(csIntent);
					return true;

				// Opens the scanner with fixed allowed fingers and the right index finger as a
				// standalone test. It is not started for a result, so OnActivityResult never sees
				// it.
				case Resource.Id.action_testscanner:
                    csIntent = new Intent(this, typeof(ScannerCaptureIBActivity));
                    csIntent.PutExtra("URL", m_sURL);
                    csIntent.PutExtra("AllowedFingers", "RI,LI");
                    csIntent.PutExtra("FPFileNameWSQ", m_sFP1FileNameWSQ);
                    csIntent.PutExtra("FPFileNameBMP", m_sFP1FileNameBMP);
                    csIntent.PutExtra("Finger", ((int)Common.Finger.Index_right).ToString());
                    StartActivity(csIntent);
					return true;
			}

			return base.OnOptionsItemSelected (item);
		}
		// end menu-bar stuff

		// called when clicking enroll finger button
		[Java.Interop.Export("btnEnrollFinger_Click")]
        public void btnEnrollFinger_Click (View view)
		{
			// The form fades out before the task starts. EnrollFingerTask.OnPostExecute fades it
			// back in and clears the task field.
			showProgress (true);
            Common.setText(this, m_txtInstructions, "");
			m_oEnrollFingerTask = new EnrollFingerTask (this);
			m_oEnrollFingerTask.Execute ();
		}

		/// <summary>
		/// cancels login activity and returns nothing
		/// </summary>
		/// <param name="view"></param>
		// called when clicking cancel button
		[Java.Interop.Export("btnCancel_Click")]
        public void btnCancel_Click (View view)
		{
            // An empty Username extra lets the caller read the key even on cancel.
            Intent csIntent = new Intent();

            csIntent.PutExtra("Username", "");
			SetResult (Result.Canceled, csIntent);
			Finish ();
		}

		// called when clicking login button
		[Java.Interop.Export("btnSignIn_Click")]
        public void btnSignIn_Click (View view)
		{
		    int iResult = 0;

            // Two special usernames, compared after trimming and ignoring case, turn off the
            // finger requirement for this attempt and for the rest of the activity's life, since
            // the field is never restored.
            if (String.Equals(m_txtUsername.Text.ToString().Trim(), "ALPHANOFP", StringComparison.CurrentCultureIgnoreCase) || String.Equals(m_txtUsername.Text.ToString().Trim(), "XALPHANOFP", StringComparison.CurrentCultureIgnoreCase))
            {
                m_bRequireUserFinger = false;
            }

            // With a finger required, sign-in only launches capture here. Login resumes in
            // OnActivityResult after the scanner returns.
            if (m_bRequireUserFinger)
			{
                Common.setText(this, m_txtInstructions, "");
                Common.setVisible(this, m_btnEnrollFinger, false);
                // The username is checked before capture so the user is not sent to the scanner
                // only to be rejected afterwards. m_bClearError makes the next attempt clear this
                // error.
                if (String.IsNullOrEmpty(m_txtUsername.Text.ToString()))
				{
					m_bClearError = true;
                    m_txtUsername.SetError("Username is required to login.", null);
                    m_txtUsername.RequestFocus();
					return;
				}

                iResult = doCaptureFP();
                if (iResult != 0)
                {
                    Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                    return;
                }
			}
			else
			{
				attemptLogin ();
			}
		}

        /// <summary>
        /// Returns 0 once the capture activity is launched, not when a finger is captured. It
        /// returns 1 only if converting the preferred finger or starting the activity throws, with
        /// m_sLastError holding the message.
        /// </summary>
        private int doCaptureFP()
        {
            try
            {
                // The stored logon finger label is converted to the numeric finger code that the
                // scanner expects in its Finger extra.
                int iFingerNumber = Common.getFingerNumberByLabelTwoCharacter(m_oAppPreferences.getLogonFinger().ToString());
                
                Intent csIntent = new Intent(this, typeof(ScannerCaptureIBActivity));
                csIntent.PutExtra("URL", m_sURL);
                csIntent.PutExtra("AllowedFingers", m_sUserAllowedFingers);
                csIntent.PutExtra("FPFileNameWSQ", m_sFP1FileNameWSQ);
                csIntent.PutExtra("FPFileNameBMP", m_sFP1FileNameBMP);
                csIntent.PutExtra("Finger", iFingerNumber.ToString());
                StartActivityForResult(csIntent, ACTIVITYCAPTUREFP);
            }
            catch(Exception csEx)
            {
                m_sLastError = "Error (doCaptureFP): " + csEx.Message;
                return 1;
            }            

            return 0;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            bool bCaptured = false;
            int iResult = 0;

            // Replies with other request codes are ignored here and do not reach the base
            // implementation.
            if (requestCode == ACTIVITYCAPTUREFP)
            {
                // A cancelled capture leaves this screen open so the user can try again or cancel.
                if (resultCode == Result.Canceled)
                {
                    // Back-button pressed - Just return back to calling activity.
                    return;
                }

                // The scanner returns its outcome as strings, so both extras are parsed. A
                // reported non-capture ends this activity with Result.Canceled.
                bCaptured = Boolean.Parse(data.GetStringExtra("Captured"));
                m_iUserFinger = Int32.Parse(data.GetStringExtra("Finger"));

                if (!bCaptured)
                {
                    Intent csIntent = new Intent();
                    SetResult(Result.Canceled, csIntent);
                    Finish();
                    return;
                }

                // The WSQ file must load into m_oWSQ before login proceeds; on a read failure the
                // alert shows why and the user stays on the form.
                iResult = Common.readFile(m_sFP1FileNameWSQ, ref m_oWSQ, ref m_sLastError);
                if (iResult != 0)
                {
                    Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                    return;
                }
                attemptLogin();

                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        // following fields are used for attempted logins
        private UserLoginTask m_oAuthTask;
        private EnrollFingerTask m_oEnrollFingerTask;
        private bool m_bPromptToEnrollFinger = false;
        private bool m_bClearError;

        /// <summary>
        /// Starts at most one login task: a non-null m_oAuthTask means one is in progress, and its
        /// OnPostExecute or OnCancelled resets the field to null.
        /// </summary>
        public void attemptLogin ()
		{
			if (m_oAuthTask != null)
			{
				return;
			}

			// Clears field errors set by an earlier failed attempt, only when one was flagged, and
			// resets the flag.
			if(m_bClearError)
			{
                m_txtUsername.SetError("", null);
                m_txtPassword.SetError("", null);
				m_bClearError = false;
			}

            Common.setText(this, m_txtInstructions, "");

            // reset errors
            Common.setText(this, m_txtUsername, m_txtUsername.Text.ToString().Trim());
            // These snapshots are what the background task reads, so they are taken on the UI
            // thread before Execute.
            m_sUsername = m_txtUsername.Text.ToString ();
			m_sPassword = m_txtPassword.Text.ToString ();

			bool cancel = false;
			View focusView = null;

			// Check for a valid username
			if (String.IsNullOrEmpty (m_sUsername))
			{
				m_bClearError = true;
                m_txtUsername.SetError("Username is required to login.", null);
				focusView = m_txtUsername;
				cancel = true;
			}

			if (cancel)
			{
				// There was an error; don't attempt login and focus the first
				// form field with an error.
				focusView.RequestFocus ();
				return;
			}

			// The progress fade begins before the task starts. The task's completion handlers
			// reverse it.
			showProgress (true);
			m_oAuthTask = new UserLoginTask (this);
			m_oAuthTask.Execute ();
		}

		/// <summary>
		/// Shows the progress UI and hides the login form.
		/// </summary>
		/// <param name="bShow"></param>
		private void showProgress (bool bShow)
		{
			// Both views are made visible first so each can fade. OnAnimationEnd then hides the
			// one that ended fully transparent.
			int shortAnimTime = Resources.GetInteger (Android.Resource.Integer.ConfigShortAnimTime);
			m_bShow = bShow;

            // With bShow true the status view fades to alpha 1 and the form to 0. Each animation
            // reports to this activity, so OnAnimationEnd runs for both.
            Common.setVisible(this, m_oLoginStatusView, true);
            m_oLoginStatusView.Animate ()
				.SetDuration (shortAnimTime)
				.Alpha (bShow ? 1 : 0)
				.SetListener (this);

            Common.setVisible(this, m_oLoginFormView, true);
            m_oLoginFormView.Animate ()
				.SetDuration (shortAnimTime)
				.Alpha (bShow ? 0 : 1)
				.SetListener (this);
		}

		public void OnAnimationStart (Animator animation)
		{
		}

		public void OnAnimationRepeat (Animator animation)
		{
		}

		public void OnAnimationCancel (Animator animation)
		{
		}

		/// <summary>
		/// Applies the final visibility from m_bShow once a fade ends. It also runs when an
		/// animation ends early, so the views match the latest showProgress call.
		/// </summary>
		public void OnAnimationEnd (Animator animation)
		{
            Common.setVisible(this, m_oLoginStatusView, m_bShow);
            Common.setVisible(this, m_oLoginFormView, !m_bShow);
        }

		/// <summary>
		/// login task
		/// </summary>
		public class UserLoginTask : AsyncTask<string, int, int>
		{
			/// <summary>
			/// Outer activity whose fields the task reads and writes. The background method and the
			/// completion handlers share its state across threads.
			/// </summary>
			private LoginActivity m_oActivity;

			public UserLoginTask (LoginActivity oActivity)
			{
				m_oActivity = oActivity;
			}

			/// <summary>
			/// Returns 0 for success and 1 for failure, setting m_sLoginError on failure. A fixed
			/// training account and a maintenance account are decided here without calling doLogin.
			/// </summary>
			protected override int RunInBackground (params string[] @params)
			{						
				int iResult = 0;

                if (String.Equals(m_oActivity.m_sUsername, "TRAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (String.Equals(m_oActivity.m_sPassword, "TRAIN", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return 0;
                    }
                    else
                    {
                        m_oActivity.m_sLoginError = "Invalid username/password for training.";
                        return 1;
                    }
                }
                else if (String.Equals(m_oActivity.m_sUsername, "DWPCHANGEURL", StringComparison.CurrentCultureIgnoreCase))
			    {
                    // The maintenance login needs a non-empty stored maintenance password and an
                    // exact, case-sensitive match. An empty stored value always fails.
                    if (!String.IsNullOrEmpty(m_oActivity.m_oAppPreferences.getMaintenancePassword()) && String.Equals(m_oActivity.m_sPassword, m_oActivity.m_oAppPreferences.getMaintenancePassword(), StringComparison.Ordinal))
                    {
                        return 0;
                    }
                    else
                    {
                        m_oActivity.m_sLoginError = "Invalid username/password for training.";
                        return 1;
                    }
			    }
				// Every other username goes through doLogin, whose message is copied into
				// m_sLoginError for display.
				iResult = doLogin();
			    if (iResult != 0)
			    {
			        m_oActivity.m_sLoginError = m_oActivity.m_sLastError;
                    return 1;
			    }

			    return 0;
			}

            /// <summary>
            /// First resets the password-expiry and warning flags, then accepts only an exact,
            /// case-sensitive training username and password pair, putting the reason in
            /// m_sLastError otherwise.
            /// </summary>
            private int doLogin()
            {
                if(String.Equals(m_oActivity.m_sUsername, "ALPHANOFP", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Strips the special suffix so only the base name is returned. Case is kept as
                    // typed: a nine-character special username keeps its first five characters.
                    m_oActivity.m_sUsername = m_oActivity.m_sUsername.Substring(0, 5);
                    m_oActivity.m_bRequireUserFinger = false;

                }
                else if (String.Equals(m_oActivity.m_sUsername, "XALPHANOFP", StringComparison.CurrentCultureIgnoreCase))
                {
                    m_oActivity.m_sUsername = m_oActivity.m_sUsername.Substring(0, 6);
                    m_oActivity.m_bRequireUserFinger = false;
                }

                m_oActivity.m_bWarning = false;
                m_oActivity.m_bPasswordExpired = false;
			    m_oActivity.m_bPasswordExpireWarning = false;

                try
                {
                    
                    if(!String.Equals(m_oActivity.m_sUsername, "train") || !String.Equals(m_oActivity.m_sPassword, "train"))
                    {
                        m_oActivity.m_sLastError = "Invalid username/password for training.";
                        return 1;
                    }

               
                }               
                catch (Exception csEx)
                {
					m_oActivity.m_sLastError = "Error (doLogin): " + csEx.Message;
                    return 1;
                }

                return 0;
            }

            /// <summary>
            /// Runs on the UI thread. Clearing m_oAuthTask first lets attemptLogin accept a new
            /// attempt, whatever the result.
            /// </summary>
            protected override void OnPostExecute (int result)
			{
				m_oActivity.m_oAuthTask = null;
				m_oActivity.showProgress (false);

				if (result == 0)
				{
					// When enrollment is pending the activity stays open and shows the Enroll
					// Finger button instead of returning a result.
					if(m_oActivity.m_bPromptToEnrollFinger)
					{
                        Common.setText(m_oActivity, m_oActivity.m_txtInstructions, "This finger is not enrolled.  Click 'Enroll Finger' to enroll now.");
                        Common.setVisible(m_oActivity, m_oActivity.m_txtInstructions, true);
                        Common.setVisible(m_oActivity, m_oActivity.m_btnEnrollFinger, true);
					    return;
					}

                    if (m_oActivity.m_bRememberLastUsername)
					{
						m_oActivity.m_oAppPreferences.putLastUsername (m_oActivity.m_sUsername);
					}

                    // The result carries the username and the expiry and warning flags with their
                    // messages. The device-id extras are added only when a new id was flagged.
                    Intent csIntent = new Intent ();
					csIntent.PutExtra ("Username", m_oActivity.m_sUsername);
					csIntent.PutExtra ("PasswordExpired", m_oActivity.m_bPasswordExpired);
					csIntent.PutExtra ("PasswordExpiredMsg", m_oActivity.m_sPasswordExpiredMsg);
					csIntent.PutExtra ("PasswordExpireWarning", m_oActivity.m_bPasswordExpireWarning);
					csIntent.PutExtra ("PasswordExpireWarningMsg", m_oActivity.m_sPasswordExpireWarningMsg);
					csIntent.PutExtra ("Warning", m_oActivity.m_bWarning);
					csIntent.PutExtra ("WarningMsg", m_oActivity.m_sWarningMsg);

					if (m_oActivity.m_bNewDeviceId)
					{
						csIntent.PutExtra ("NewDeviceId", m_oActivity.m_bNewDeviceId);
						csIntent.PutExtra ("DeviceId", m_oActivity.m_sNewDeviceId);
					}

					m_oActivity.SetResult (Result.Ok, csIntent);
					m_oActivity.Finish ();
				}
				else
				{
						// On failure the error shows on the password field, which is cleared and
						// focused for re-entry. In no-password mode the error appears in the
						// instructions view and a toast instead.
						if (!m_oActivity.m_bNoPassword)
						{
							m_oActivity.m_bClearError = true;
                            m_oActivity.m_txtPassword.SetError(m_oActivity.m_sLoginError, null);
                            Common.setText(m_oActivity, m_oActivity.m_txtPassword, "");
                            m_oActivity.m_txtPassword.RequestFocus();
						}
						else
						{
                            Common.setText(m_oActivity, m_oActivity.m_txtInstructions, m_oActivity.m_sLoginError);
                            Common.setVisible(m_oActivity, m_oActivity.m_txtInstructions, true);
                            Common.makeToast(m_oActivity, m_oActivity.m_sLoginError, ToastLength.Long);
						}
				}
			}

			/// <summary>
			/// Cancelling resets the task field and restores the form, so a later sign-in can start
			/// a new task.
			/// </summary>
			protected override void OnCancelled ()
			{
				m_oActivity.m_oAuthTask = null;
				m_oActivity.showProgress (false);
			}
		} // end UserLoginTask

		public class EnrollFingerTask : AsyncTask<string, int, int>
		{
			private LoginActivity m_oActivity;

			public EnrollFingerTask (LoginActivity oActivity)
			{
				m_oActivity = oActivity;
			}

			/// <summary>
			/// Reports success at once, so OnPostExecute always takes its success branch.
			/// </summary>
			protected override int RunInBackground (params string[] @params)
			{						
                return 0;
			}

			/// <summary>
			/// Mirrors UserLoginTask completion: it resets the task field, fades the form back and
			/// finishes with the same result extras after a confirmation toast.
			/// </summary>
			protected override void OnPostExecute (int result)
			{
				m_oActivity.m_oEnrollFingerTask = null;
				m_oActivity.showProgress (false);

				if (result == 0)
				{
						Common.makeToast(m_oActivity, "Finger is now enrolled for logging in.", ToastLength.Short);

					if (m_oActivity.m_bRememberLastUsername)
					{
						m_oActivity.m_oAppPreferences.putLastUsername (m_oActivity.m_sUsername);
					}

                    Intent csIntent = new Intent ();
					csIntent.PutExtra ("Username", m_oActivity.m_sUsername);
					csIntent.PutExtra ("PasswordExpired", m_oActivity.m_bPasswordExpired);
					csIntent.PutExtra ("PasswordExpiredMsg", m_oActivity.m_sPasswordExpiredMsg);
					csIntent.PutExtra ("PasswordExpireWarning", m_oActivity.m_bPasswordExpireWarning);
					csIntent.PutExtra ("PasswordExpireWarningMsg", m_oActivity.m_sPasswordExpireWarningMsg);
					csIntent.PutExtra ("Warning", m_oActivity.m_bWarning);
					csIntent.PutExtra ("WarningMsg", m_oActivity.m_sWarningMsg);

					if (m_oActivity.m_bNewDeviceId)
					{
						csIntent.PutExtra ("NewDeviceId", m_oActivity.m_bNewDeviceId);
						csIntent.PutExtra ("DeviceId", m_oActivity.m_sNewDeviceId);
					}

					m_oActivity.SetResult (Result.Ok, csIntent);
					m_oActivity.Finish ();
				}
				else
				{					
						if (!m_oActivity.m_bNoPassword)
						{
							m_oActivity.m_bClearError = true;
                            m_oActivity.m_txtPassword.SetError(m_oActivity.m_sLoginError, null);
                            Common.setText(m_oActivity, m_oActivity.m_txtPassword, "");
                            m_oActivity.m_txtPassword.RequestFocus();
						}
						else
						{
                            Common.setText(m_oActivity, m_oActivity.m_txtInstructions, m_oActivity.m_sLoginError);
                            Common.setVisible(m_oActivity, m_oActivity.m_txtInstructions, true);
                            Common.makeToast(m_oActivity, m_oActivity.m_sLoginError, ToastLength.Long);
						}
				}
			}

			/// <summary>
			/// Resets the task field and restores the form so the screen remains usable after
			/// cancellation.
			/// </summary>
			protected override void OnCancelled ()
			{
				m_oActivity.m_oEnrollFingerTask = null;
				m_oActivity.showProgress (false);
			}
		} // end EnrollFingerTask		

	} // end LoginActivity
}
