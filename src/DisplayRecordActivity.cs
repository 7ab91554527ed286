/*
 * Shows one captured transaction and steps through its hits, using canned training responses
 * chosen by the transaction's search key. OnCreate reads the transaction from the intent, fills
 * the header and association photo, then calls refreshHits. refreshHits cancels any running
 * DisplayHitTask, clears the data panel and starts a new task. The task writes the activity's hit
 * fields on a worker thread. Its OnPostExecute then calls setData or setError on the UI thread to
 * build the rows. Next and previous change m_iHitId and clear m_bImageDone before refreshing, and
 * the refresh menu item sets m_bFirst so the hit counts are seeded again.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Media;
using Android.Preferences;
using Android.Graphics.Drawables;
using Android.Provider;

using Newtonsoft.Json;

namespace TrainMobileID
{
    /// <summary>
    /// Because orientation and screen-size changes are declared as handled, rotating the device
    /// does not recreate the activity, so a running DisplayHitTask and every field below survive
    /// the rotation.
    /// </summary>
    [Activity(Label = "DisplayRecordActivity"
    , Theme = "@style/AppTheme"
    , ParentActivity = typeof(MainActivity)
	, ScreenOrientation = Android.Content.PM.ScreenOrientation.FullUser
    , ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize))]			
    public class DisplayRecordActivity : Activity
    {
        private string m_sURL = "";
        /// <summary>
        /// When true, setData builds no data rows and skips the "Unknown" name default, and
        /// doRetrieve does not look for a Name prompt.
        /// </summary>
        private Boolean m_bNoCJISData;
        /// <summary>
        /// Deserialized from the intent's JSON. On the first retrieval the background task
        /// overwrites its pending, hit-count, success and error arrays.
        /// </summary>
        private Transaction m_oTransaction;               
        /// <summary>
        /// Makes the hit image load at most once per hit index. Next and previous reset it so the
        /// new hit's image is read.
        /// </summary>
        private bool m_bImageDone = false;
        /// <summary>
        /// These three flags record whether a named handler is attached, so it is removed before
        /// being added again. Without them each refresh would stack another subscription, and one
        /// tap would fire several times.
        /// </summary>
        private bool m_bAssociationImageClickHandlerDone = false;
        private bool m_bHitImageClickHandlerDone = false;
        private bool m_bNameClickHandlerDone = false;
        /// <summary>
        /// One-based hit index. setButtons enables previous only above 1 and next only below the
        /// total hit count, which keeps it in range.
        /// </summary>
        private int m_iHitId = 1;
        private ImageView m_imgAssociationPhoto;
        private ImageView m_imgHitPhoto;
        private TextView m_txtHitCount;
        private TextView m_txtName;
        private TextView m_txtAssociationNameGiven;
        private TextView m_txtAssociationDescription;
        private TextView m_txtDatePrinted;
        private ProgressBar m_pbProgressBar;
        private ImageView m_imgPrev;
        private ImageView m_imgNext;
        private ScrollView m_svScrollView;        
        private LinearLayout m_llDataControl;

		/// <summary>
		/// Holds the running task, or null. refreshHits cancels and replaces it, and OnPostExecute
		/// clears it.
		/// </summary>
		private DisplayHitTask m_oDisplayHitTask = null;

		/// <summary>
		/// While true, doRetrieve reseeds the transaction's per-result-type arrays from the search
		/// key, then sets it false so paging keeps the same counts.
		/// </summary>
		private Boolean m_bFirst = true;
		/// <summary>
		/// Holds the last error text, written by the background task or a click helper and shown by
		/// setError or an alert.
		/// </summary>
		private string m_sLastError = "";
		/// <summary>
		/// These are parallel arrays filled by Common.FetchTrainingHit. Index i of the prompts
		/// pairs with index i of the values, and m_iNumDataItems is taken from the values' length.
		/// </summary>
		private string[] m_sDataPrompts;
        private string[] m_sDataVals;
        private byte[] m_oImage;                
		private int m_iNumDataItems;
		/// <summary>
		/// Holds the current hit's display name: the value of a "Name" prompt, or the no-hit status
		/// string when there are no hits.
		/// </summary>
		private string m_sName = "";

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            ActionBar.Title = Common.getAppName(this);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
	            
            SetContentView(Resource.Layout.activity_display_record);

            // The transaction is used right after these reads, so the caller must supply a valid
            // "Transaction" JSON extra.
            m_sURL                      = Intent.GetStringExtra("URL");
            m_bNoCJISData               = Intent.GetBooleanExtra("No CJIS Data", false);
            m_oTransaction              = JsonConvert.DeserializeObject<Transaction>(Intent.GetStringExtra("Transaction"));
            m_bImageDone                = false;
            m_imgAssociationPhoto       = FindViewById<ImageView>(Resource.Id.imgAssociationPhoto);
            m_imgHitPhoto               = FindViewById<ImageView>(Resource.Id.imgHitPhoto);
            m_txtHitCount               = FindViewById<TextView>(Resource.Id.txtHitCount);
            m_txtName                   = FindViewById<TextView>(Resource.Id.txtName);
            m_txtAssociationNameGiven   = FindViewById<TextView>(Resource.Id.txtAssociationNameGiven);
            m_txtAssociationDescription = FindViewById<TextView>(Resource.Id.txtAssociationNameDescription);
            m_txtDatePrinted            = FindViewById<TextView>(Resource.Id.txtDatePrinted);
            m_pbProgressBar             = FindViewById<ProgressBar>(Resource.Id.pbProgressBar);
            m_imgPrev                   = FindViewById<ImageView>(Resource.Id.imgPrev);
            m_imgNext                   = FindViewById<ImageView>(Resource.Id.imgNext);
            m_svScrollView              = FindViewById<ScrollView>(Resource.Id.svScrollView);
            m_llDataControl             = FindViewById<LinearLayout>(Resource.Id.llDataControl);

			// The name is cleared first. "Waiting for Send" takes priority over "Error" because of
			// the else-if, and a sent transaction without an error leaves it blank until the task
			// finishes.
			Common.setText(this, m_txtName, "");

			if (m_oTransaction.getSent() == false) {
				Common.setText(this, m_txtName, "Waiting for Send");
			} else if (m_oTransaction.getError() == true) {
				Common.setText(this, m_txtName, "Error");
			}

			Common.setText(this, m_txtAssociationNameGiven, "Name Given:  " + m_oTransaction.getMoniker());
            Common.setText(this, m_txtAssociationDescription, "Description: " + m_oTransaction.getDescription());
            Common.setText(this, m_txtDatePrinted, "Printed on: " + m_oTransaction.getDTCaptured().ToString("M/d HH:mm"));

			if (m_bAssociationImageClickHandlerDone == true) {
                m_imgAssociationPhoto.Click -= imgAssociationPhotoClick;

				m_bAssociationImageClickHandlerDone = false;
            }

			// The association photo is decoded from its file path only if the file exists.
			// Otherwise the layout's image stays and no handler is attached, so a tap does
			// nothing.
			if (!string.IsNullOrEmpty(m_oTransaction.getAssociationFrontViewFileName())) {
				var file = new Java.IO.File(m_oTransaction.getAssociationFrontViewFileName());

				if (file.Exists())
				{
                    Bitmap bitmap = BitmapFactory.DecodeFile(file.AbsolutePath);

					Common.setBitmap(this, m_imgAssociationPhoto, bitmap);                    

					m_imgAssociationPhoto.SetScaleType(ImageView.ScaleType.FitCenter);

                    // A tap goes through the file-name overload of imgOnClick, which reads the
                    // file's bytes again at click time.
                    m_imgAssociationPhoto.Click += imgAssociationPhotoClick;

					m_bAssociationImageClickHandlerDone = true;
                }
            }

            // m_bFirst is still true here, so the first retrieval seeds the hit counts.
            refreshHits();
        }       

        private void txtNameClick(object sender, EventArgs e)
        {
            // m_sName is read when the tap happens, so the alert shows the hit currently on
            // screen.
            txtOnClick(m_sName);
        }

        private void imgAssociationPhotoClick(object sender, EventArgs e)
        {
            imgOnClick(m_oTransaction.getAssociationFrontViewFileName(), m_sName);
        }

        private void imgHitPhotoClick(object sender, EventArgs e)
        {
            // The hit photo is passed as in-memory bytes, unlike the association photo, which is
            // re-read from its file.
            imgOnClick(m_oImage, m_sName);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_display_record, menu);

            return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
            Intent i;

            switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					
					// Up navigation just finishes this activity.
					btnCancel_Click(null);
                    
                    return true;
                	
                case Resource.Id.action_viewprints:
                    i = new Intent(this, typeof(ViewPrintsActivity));
                    // The transaction is serialized again, so it carries any arrays doRetrieve has
                    // written.
                    i.PutExtra("Transaction", JsonConvert.SerializeObject(m_oTransaction));
                    StartActivity(i);
                    return true;

                case Resource.Id.action_recordinfo:
                    string timeStr = "";
                    long secs;
					long mins;
					long hours;
					string endToEnd = "";

					// Each timestamp line is added only when its value differs from DateTime(0),
					// which stands for "not set". The lines are joined with CRLF into a single
					// alert.
					timeStr = "Captured: " + m_oTransaction.getDTCaptured().ToString("M/d HH:mm");

                    if (m_oTransaction.getDTSendStart() != new System.DateTime(0)) {
                        timeStr = timeStr + "\r\nSend start: " + m_oTransaction.getDTSendStart().ToString("M/d HH:mm");
                    }

                    if (m_oTransaction.getDTSendComplete() != new System.DateTime(0))
                    {
                        timeStr = timeStr + "\r\nSend done: " + m_oTransaction.getDTSendComplete().ToString("M/d HH:mm");
                    }

					if ((m_oTransaction.areAnyNotPending() == true) && (m_oTransaction.getDTResponse() != new System.DateTime(0)))
					{
                        timeStr = timeStr + "\r\nFirst Response: " + m_oTransaction.getDTResponse().ToString("M/d HH:mm");

						System.DateTime dtResponse;

						dtResponse = m_oTransaction.getDTResponse();


						// Elapsed time runs from send start to first response. Example: 10:00:00
						// to 10:02:15 gives hours 0, mins 2, secs 15, so the text reads "2 minutes
						// 15 second(s) end-to-end". A span of 1:05:30 gives "1 hour 5 minute(s)",
						// and seconds are dropped whenever hours is above 0.
						TimeSpan elapsedSpan = dtResponse.Subtract(m_oTransaction.getDTSendStart());

						secs = elapsedSpan.Seconds % 60;
						mins = elapsedSpan.Minutes % 60;
						// Hours come from TotalHours truncated, so a span of 26h10m reads "26
						// hours 10 minute(s)". mins and secs are only the parts left within the
						// hour and the minute.
						hours = (long)elapsedSpan.TotalHours;

                        if (hours > 0)
                        {
							if (hours == 1)
							{
								endToEnd = hours.ToString() + " hour " + mins.ToString() + " minute(s) end-to-end";
							}
							else {
								endToEnd = hours.ToString() + " hours " + mins.ToString() + " minute(s) end-to-end";
							}
                        }
                        else if (mins > 0)
                        {
							if (mins == 1)
							{
								endToEnd = mins.ToString() + " minute " + secs.ToString() + " second(s) end-to-end";
							}
							else
							{
								endToEnd = mins.ToString() + " minutes " + secs.ToString() + " second(s) end-to-end";
							}
						}
                        else
                        {
                            endToEnd = secs.ToString() + " seconds end-to-end";
                        }

                        timeStr = timeStr + "\r\n  * " + endToEnd;
                    }

					// A "Last Response" line is added only with more than one result type and a
					// completed response that has a completion time. It is measured from send
					// start and formatted the same way as the first response.
					if ((m_oTransaction.getNumResultTypes() > 1) && (m_oTransaction.getResponseComplete() == true) && (m_oTransaction.getDTResponseComplete() != new System.DateTime(0)))
					{
						timeStr = timeStr + "\r\n\r\nLast Response: " + m_oTransaction.getDTResponseComplete().ToString("M/d HH:mm");
                        
						TimeSpan elapsedSpan = m_oTransaction.getDTResponseComplete().Subtract(m_oTransaction.getDTSendStart());

						secs = elapsedSpan.Seconds % 60;
						mins = elapsedSpan.Minutes % 60;
						hours = (long)elapsedSpan.TotalHours;

						if (hours > 0)
						{
							if (hours == 1)
							{
								endToEnd = hours.ToString() + " hour " + mins.ToString() + " minute(s) end-to-end";
							}
							else {
								endToEnd = hours.ToString() + " hours " + mins.ToString() + " minute(s) end-to-end";
							}
						}
						else if (mins > 0)
						{
							if (mins == 1)
							{
								endToEnd = mins.ToString() + " minute " + secs.ToString() + " second(s) end-to-end";
							}
							else
							{
								endToEnd = mins.ToString() + " minutes " + secs.ToString() + " second(s) end-to-end";
							}
						}
						else
						{
							endToEnd = secs.ToString() + " seconds end-to-end";
						}

						timeStr = timeStr + "\r\n  * " + endToEnd;
					}

					Common.makeAlert(this, Common.getAppName(this), timeStr);

                    return true;

                case Resource.Id.action_refresh:

					// Refreshing reseeds the counts but keeps m_iHitId, so the same hit index is
					// reloaded.
					m_bFirst = true;

					refreshHits();
                    
					return true;
            }

			return base.OnOptionsItemSelected(item);
		}
        
        private void txtOnClick(String sText)
        {                
            try
            {
                // The full name is shown in an alert. If the alert itself throws, the message goes
                // into m_sLastError and is shown in a second alert.
                Common.makeAlert(this, Common.getAppName(this), sText);
            }
            catch (Exception exp)
            {
                m_sLastError = "Error (txt.Click): " + exp.Message;
                Common.makeAlert(this, Common.getAppName(this), m_sLastError);
            }
        }

        private void imgOnClick(byte[] oData, String sText)
        {            
            try
            {
                // DisplayImageActivity receives the caption and the raw image bytes as extras.
                Intent i = new Intent(this, typeof(DisplayImageActivity));
                i.PutExtra("Name", sText);
                i.PutExtra("Image", oData);
                StartActivity(i);
            }
            catch (Exception exp)
            {
				m_sLastError = "Error (img.Click): " + exp.Message;
				Common.makeAlert(this, Common.getAppName(this), m_sLastError);
            }
        }

        private void imgOnClick(string sFileName, String sText)
        {
            int iStatus = 0;
            byte[] oData = new byte[0];

            try
            {
                // Common.readFile fills oData by ref. A non-zero status means failure, with the
                // message left in m_sLastError, so the viewer is not opened.
                iStatus = Common.readFile(sFileName, ref oData, ref m_sLastError);
                if (iStatus != 0)
                {
                    Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                    return;
                }
                
                imgOnClick(oData, sText);
            }
            catch (Exception exp)
            {
                m_sLastError = "Error (img.Click): " + exp.Message;
                Common.makeAlert(this, Common.getAppName(this), m_sLastError);
            }
        }

        /// <summary>
        /// The export lets the layout's onClick attribute reach this method by name. The Home menu
        /// case also calls it directly with a null view.
        /// </summary>
        [Java.Interop.ExportAttribute("btnCancel_Click")]
		public void btnCancel_Click(View view)
		{
			Finish();
		}

		private void refreshHits()
		{
			// Cancelling with true means the old task's OnPostExecute does not run, so stale
			// results cannot add rows after the panel has been cleared for the new request.
			if (m_oDisplayHitTask != null)
			{
				m_oDisplayHitTask.Cancel(true);
				m_oDisplayHitTask = null;
			}

			Common.setText(this, m_txtName, "");
			Common.setVisible(this, m_txtHitCount, false);
			Common.setVisible(this, m_pbProgressBar, true);
			// At this point the buttons reflect the current m_iHitId and whatever counts the
			// transaction holds before the new task runs.
			setButtons ();

			// The panel is emptied so that setData or setError appends to a blank list.
			if (m_llDataControl.ChildCount > 0)
			{
				m_llDataControl.RemoveAllViews();
			}

			m_oDisplayHitTask = new DisplayHitTask(this);
			m_oDisplayHitTask.Execute();
		}

		private void setButtons(){
			// There are three states. Example: with a total of 2 and m_iHitId of 2, next is
			// disabled, previous is enabled and the text reads "Hit 2 of 2". With no hits the
			// arrows are hidden, and the waiting or no-hit status text goes in both the name and
			// the count.
			if (m_oTransaction.getTotalHitCount () > 0) {
				Common.setVisible (this, m_imgNext, true);
				Common.setEnabled (this, m_imgNext, (m_iHitId < m_oTransaction.getTotalHitCount ()));

				Common.setVisible (this, m_imgPrev, true);
				Common.setEnabled (this, m_imgPrev, (m_iHitId > 1));

				Common.setText (this, m_txtHitCount, "Hit " + m_iHitId + " of " + m_oTransaction.getTotalHitCount ());
			} else {
				if (m_oTransaction.getResponseComplete () == false) {
                    Common.setText (this, m_txtName, m_oTransaction.getStringForStatus(Transaction.TransactionStatus.WaitingForResponse));

					Common.setVisible (this, m_imgNext, false);
					Common.setVisible (this, m_imgPrev, false);

					Common.setText (this, m_txtHitCount, m_oTransaction.getStringForStatus(Transaction.TransactionStatus.WaitingForResponse));

				} else {
					if (m_oTransaction.getTotalHitCount () == 0) {
                        Common.setText (this, m_txtName, m_oTransaction.getStringForStatus(Transaction.TransactionStatus.NoHit));

						Common.setVisible (this, m_imgNext, false);
						Common.setVisible (this, m_imgPrev, false);

                        Common.setText(this, m_txtHitCount, m_oTransaction.getStringForStatus(Transaction.TransactionStatus.NoHit));
                    }
				}

			}
		}

		private void setData()
		{

            // This runs on the UI thread from OnPostExecute and builds the header and rows from
            // the fields the task filled.
            Boolean bOdd = true;
            string sSeparator = System.Environment.NewLine;
            string sName = m_sName;
			string sDataPrompt = "";
            string sDataVal = "";
            bool bHaveImage = false;

            // The "Unknown" default applies only when CJIS data is allowed. With that data off, an
            // empty name stays empty and still gets the tap handler, because it is not "Unknown".
            if (string.IsNullOrEmpty(sName) && (m_bNoCJISData == false))
			{
                sName = "Unknown";
            }

            setButtons ();

            Common.setText(this, m_txtName, sName);

            if (m_bNameClickHandlerDone == true)
            {
                m_txtName.Click -= txtNameClick;
                m_bNameClickHandlerDone = false;
            }

            if (sName.Equals("Unknown") == false)
            {
                m_txtName.Click += txtNameClick;
                m_bNameClickHandlerDone = true;
            }

            if (m_bHitImageClickHandlerDone == true)
            {
                m_imgHitPhoto.Click -= imgHitPhotoClick;
                m_bHitImageClickHandlerDone = false;
            }

            // A photo counts as present only with more than two bytes. Otherwise the default
            // drawable is shown and no tap handler is attached.
            if ((m_oImage != null) && (m_oImage.Length > 2))
            {
                bHaveImage = true;

                Bitmap bmp = BitmapFactory.DecodeByteArray(m_oImage, 0, m_oImage.Length);

                Common.setBitmap(this, m_imgHitPhoto, bmp);

                m_imgHitPhoto.SetScaleType(ImageView.ScaleType.FitCenter);

                m_imgHitPhoto.Click += imgHitPhotoClick;

                m_bHitImageClickHandlerDone = true;
            }

            if(bHaveImage == false)
            {
                m_imgHitPhoto.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.defaultphoto));
            }

            if (m_bNoCJISData == false)
            {

				for (int i = 0; i < m_iNumDataItems; i++)
				{
					// Colons are removed for display, so "DOB:" is shown as "DOB".
					sDataPrompt = m_sDataPrompts[i].Replace(":", "");

					sDataVal = m_sDataVals[i];

					if (sDataVal.Contains(sSeparator) == true)	// Desc=Val1{CRLF}Val2
					{								// Clickable (big Data)
						LinearLayout layout = new LinearLayout(this);
						layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
						layout.Orientation = Android.Widget.Orientation.Horizontal;

						// The title and full text are stored as view tags so that the shared click
						// lambda can read them from the tapped layout.
						layout.SetTag(Resource.String.TAG_TITLE, sDataPrompt);  // Use tag to avoid subclassing
						layout.SetTag(Resource.String.TAG_TEXTBLOB, sDataVal);
						layout.Clickable = true;

						TextView tv = new TextView(this);
						Common.setText(this, tv, sDataPrompt);
						tv.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
						tv.SetBackgroundColor(Resources.GetColor(Resource.Color.dataheadercolor));
						tv.SetPadding(20, 0, 20, 5);
						tv.TextSize = 20;

						TextView tvClicker = new TextView(this);
						Common.setText(this, tvClicker, ">");
						tvClicker.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
						tvClicker.SetBackgroundColor(Resources.GetColor(Resource.Color.dataheadercolor));
						tvClicker.SetPadding(20, 0, 20, 5);
						tvClicker.TextSize = 20;
						tvClicker.Gravity = Android.Views.GravityFlags.Right;

                        layout.Click += (s, arg) => {
                            LinearLayout thisLayout = s as LinearLayout;

                            // TextBlobActivity opens with the full multi-line value, and the row
                            // itself shows only the prompt and a ">" marker.
                            Intent intent = new Intent(this, typeof(TextBlobActivity));
                            intent.PutExtra("Title", (string)thisLayout.GetTag(Resource.String.TAG_TITLE));
                            intent.PutExtra("TextBlob", (string)thisLayout.GetTag(Resource.String.TAG_TEXTBLOB));
                            StartActivity(intent);
                        };

						layout.AddView(tv);
						layout.AddView(tvClicker);

						m_llDataControl.AddView(layout);

						// A separator line follows only multi-line rows, and these rows do not
						// flip the bOdd alternation.
						drawLineSeparator(m_llDataControl);

					}
					else
					{							// Title: Val
						// Name rows are left out because the name is already in the header.
						if ((sDataPrompt.Equals("Name", StringComparison.InvariantCultureIgnoreCase) == false) && (sDataPrompt.Equals("Name:", StringComparison.InvariantCultureIgnoreCase) == false))
						{
							TextView tv = new TextView(this);
							Common.setText(this, tv, sDataPrompt);
							tv.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

							// bOdd flips only when a single-line row is added, so the shown rows
							// alternate white and the light colour even when Name or multi-line
							// rows are skipped.
							if (bOdd == true)
							{
								tv.SetBackgroundColor(Android.Graphics.Color.White);
							}
							else
							{
								tv.SetBackgroundColor(Resources.GetColor(Resource.Color.FBI_Lightblue));
							}
							tv.SetPadding(20, 0, 20, 0);
							tv.TextSize = 20;

							m_llDataControl.AddView(tv);

							TextView tvData = new TextView(this);
							Common.setText(this, tvData, sDataVal);

							tvData.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
							if (bOdd == true)
							{
								tvData.SetBackgroundColor(Android.Graphics.Color.White);
							}
							else
							{
								tvData.SetBackgroundColor(Resources.GetColor(Resource.Color.FBI_Lightblue));
							}
							tvData.SetPadding(70, 0, 20, 5);
							tvData.TextSize = 16;
							tvData.Clickable = true;
							m_llDataControl.AddView(tvData);

							// For prompts matching one of these spellings, the value's background
							// is replaced according to the value, case-insensitively. For example
							// "hit" becomes green and "no hit" becomes red. Any other value keeps
							// the alternating colour.
							if ((sDataPrompt.Equals("RISCResult", StringComparison.InvariantCultureIgnoreCase) == true)
								|| (sDataPrompt.Equals("RISCResult:", StringComparison.InvariantCultureIgnoreCase) == true)
								|| (sDataPrompt.Equals("RISC Result", StringComparison.InvariantCultureIgnoreCase) == true)
								|| (sDataPrompt.Equals("RISC Result:", StringComparison.InvariantCultureIgnoreCase) == true)
							)
							{
								if ((sDataVal.Equals("IDENTIFIED", StringComparison.InvariantCultureIgnoreCase) == true)
								    || (sDataVal.Equals("HIT", StringComparison.InvariantCultureIgnoreCase) == true)
								)
								{
									tvData.SetBackgroundColor(Resources.GetColor(Resource.Color.risclightgreen));
								}
								if ((sDataVal.Equals("NOT IDENTIFIED", StringComparison.InvariantCultureIgnoreCase) == true)
								    || (sDataVal.Equals("NO HIT", StringComparison.InvariantCultureIgnoreCase) == true)
								)
								{
									tvData.SetBackgroundColor(Resources.GetColor(Resource.Color.risclightred));
								}
								if ((sDataVal.Equals("AMBIGUOUS", StringComparison.InvariantCultureIgnoreCase) == true)
								    || (sDataVal.Equals("POSSIBLE", StringComparison.InvariantCultureIgnoreCase) == true)
								)
								{
									tvData.SetBackgroundColor(Resources.GetColor(Resource.Color.risclightyellow));
								}
								if ((sDataVal.Equals("TIMEOUT", StringComparison.InvariantCultureIgnoreCase) == true)
								)
								{
									tvData.SetBackgroundColor(Resources.GetColor(Resource.Color.risclightyellow));
								}

							}

							bOdd = !bOdd;
						}
					}
				}
            }
        }

		private void drawLineSeparator(LinearLayout llLayout)
		{
			View line = new View(this);
			// The separator is full width and 4 pixels tall.
			line.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 4);
			line.SetBackgroundColor(Resources.GetColor (Resource.Color.lineseparatorcolor));
			llLayout.AddView (line);
		}

		private void setError()
		{
			// The message is added as a single plain row to the panel that refreshHits emptied.
			Common.setText(this, m_txtName, "Error");

			TextView tvData = new TextView(this);
			Common.setText(this, tvData, m_sLastError);

			m_llDataControl.AddView(tvData);
		}

        [Java.Interop.ExportAttribute("btnNext_Click")]
		public void btnNext_Click(View view)
		{
			// Moving to another hit resets the image flag so its image is loaded. The index stays
			// in range only because setButtons disables next at the last hit.
			m_iHitId++;

			m_bImageDone = false;

			refreshHits();			
						
		}

        [Java.Interop.ExportAttribute("btnPrev_Click")]
		public void btnPrev_Click(View view)
		{
			// Previous is disabled at hit 1 by setButtons, which keeps the index at 1 or above.
			m_iHitId--;

			m_bImageDone = false;

			refreshHits();
		}

        [Java.Interop.ExportAttribute("txtName_Click")]
		public void txtName_Click(View view)
		{            
            // Tapping the name header scrolls the data back to the top.
            m_svScrollView.ScrollTo(0, 0);
        }

        /// <summary>
        /// A nested class, so it can read and write the activity's private fields. RunInBackground
        /// fills them on a worker thread, and OnPostExecute uses them on the UI thread.
        /// </summary>
        public class DisplayHitTask : AsyncTask<String, int, int>
        {
			private DisplayRecordActivity m_oActivity;

            public DisplayHitTask(DisplayRecordActivity oActivity)
            {
				m_oActivity = oActivity;
            }

            protected override int RunInBackground(params string[] p0)
            {
                int iStatus = 0; 

                // With an empty search key nothing is retrieved and 0 is returned, so setData
                // shows whatever the fields already hold.
                if (string.IsNullOrEmpty(m_oActivity.m_oTransaction.getSearchKey()) == false)
                {
                    iStatus = doRetrieve();
                    if (iStatus != 0)
                    {
                        return (1);
                    }
                }
                
                return (0);
            }

            private int doRetrieve()
			{
                // Each per-result-type array is sized by the transaction's result-type count.
                string[] sResultTypesOrder = new string[m_oActivity.m_oTransaction.getNumResultTypes()];
				bool[] bPending = new bool[m_oActivity.m_oTransaction.getNumResultTypes()];
                int[] iNumHits = new int[m_oActivity.m_oTransaction.getNumResultTypes()];
                bool[] bResultSuccess = new bool[m_oActivity.m_oTransaction.getNumResultTypes()];
                string[] sErrorStr = new string[m_oActivity.m_oTransaction.getNumResultTypes()];                
                string sDataPrompt = "";
                string sDataVal = "";
                int iStatus = 0;

                try
                {
                    // The first run seeds two result types, "Local" then the second, both not
                    // pending and successful. Hit counts are picked by matching the search key,
                    // parsed as an int, against the training constants. For example, the
                    // HitRISCHit key gives one hit to each type. A key that matches no constant
                    // leaves both counts at 0. A non-numeric key makes int.Parse throw, which the
                    // catch turns into status 1 and so into setError.
                    if (m_oActivity.m_bFirst == true)
                    {
                        bPending[0] = false;
                        bPending[1] = false;

                        sResultTypesOrder[0] = "Local";
                        sResultTypesOrder[1] = "FBI";

                        bResultSuccess[0] = true;
                        bResultSuccess[1] = true;

                        if (bPending[0] == false)
						{
							if (int.Parse(m_oActivity.m_oTransaction.getSearchKey()) == Constants.m_iTrainingResponseNoHit)
							{
								iNumHits[0]= 0;
								iNumHits[1]= 0;
							}
							else if (int.Parse(m_oActivity.m_oTransaction.getSearchKey()) == Constants.m_iTrainingResponseHit)
							{
								iNumHits[0] = 1;
								iNumHits[1] = 0;
							}
							else if (int.Parse(m_oActivity.m_oTransaction.getSearchKey()) == Constants.m_iTrainingResponseHitWithImage)
							{
								iNumHits[0] = 1;
                                iNumHits[1] = 0;
							}
							else if (int.Parse(m_oActivity.m_oTransaction.getSearchKey()) == Constants.m_iTrainingResponseNoHitRISCHit)
							{
								iNumHits[0] = 0;
								iNumHits[1] = 1;
							}
							else if (int.Parse(m_oActivity.m_oTransaction.getSearchKey()) == Constants.m_iTrainingResponseHitRISCHit)
							{
								iNumHits[0] = 1;
								iNumHits[1] = 1;
							}
						}

						// The arrays are written back to the transaction before m_bFirst is
						// cleared, so later pages and the prints and info views see the seeded
						// counts.
						m_oActivity.m_oTransaction.setPending(bPending);
						m_oActivity.m_oTransaction.setNumHits(iNumHits);
                        m_oActivity.m_oTransaction.setResultTypeSuccess(bResultSuccess);
                        m_oActivity.m_oTransaction.setResultTypeErrorStr(sErrorStr);

						m_oActivity.m_bFirst = false;
                    }
                    
                    if (m_oActivity.m_oTransaction.getTotalHitCount() == 0)
                    {
                        // With no hits nothing is fetched, and the name becomes the no-hit status
                        // text.
                        m_oActivity.m_sName = m_oActivity.m_oTransaction.getStringForStatus(Transaction.TransactionStatus.NoHit);
                    }
                    else
                    {
						// The prompt and value arrays are filled by ref for this search key and
						// hit index. The count comes from the values' length, so the prompts must
						// be at least that long.
						Common.FetchTrainingHit(int.Parse(m_oActivity.m_oTransaction.getSearchKey()), m_oActivity.m_iHitId, ref m_oActivity.m_sDataPrompts, ref m_oActivity.m_sDataVals);                        

                        m_oActivity.m_iNumDataItems = m_oActivity.m_sDataVals.Length;

                        if (m_oActivity.m_bNoCJISData == false)
                        {
                            for (int i = 0; i < m_oActivity.m_iNumDataItems; i++)
                            {
                                sDataPrompt = m_oActivity.m_sDataPrompts[i];

                                sDataVal = m_oActivity.m_sDataVals[i];

                                // If several prompts are named Name, the last one wins.
                                if ((sDataPrompt.Equals("Name", StringComparison.InvariantCultureIgnoreCase) == true) || (sDataPrompt.Equals("Name:", StringComparison.InvariantCultureIgnoreCase) == true))
                                {
                                    m_oActivity.m_sName = sDataVal;
                                }
                            }
                        }

						if (m_oActivity.m_bImageDone == false)
						{
							// The image asset is read only for the HitWithImage key. On failure
							// its status is returned at once and m_bImageDone stays false, so the
							// next retrieval tries again. Other keys leave m_oImage as it was.
							if (int.Parse(m_oActivity.m_oTransaction.getSearchKey()) == Constants.m_iTrainingResponseHitWithImage)
							{
								iStatus = Common.readAsset(m_oActivity, Constants.m_sTrainingHitImageFileName, ref m_oActivity.m_oImage, ref m_oActivity.m_sLastError);
								if (iStatus != 0)
								{
									return (iStatus);
								}
							}
							m_oActivity.m_bImageDone = true;
						}
                    }
                }
                catch (Exception exp)
                {
                    // Any exception is kept, with a prefix, for setError to show, and is reported
                    // as status 1.
                    m_oActivity.m_sLastError = "Error (doRetrieve): " + exp.Message;

                    return (1);
                }

                return(0);
			}

            protected override void OnPostExecute(int result)
            {
				// The task reference is cleared first, then the spinner is hidden and the count
				// shown. A status of 0 builds the data rows, and anything else shows the error.
				m_oActivity.m_oDisplayHitTask = null;
				Common.setVisible (m_oActivity, m_oActivity.m_pbProgressBar, false);

				Common.setVisible(m_oActivity, m_oActivity.m_txtHitCount, true);

				if (result == 0)
				{
					
					m_oActivity.setData();
				}
				else
				{
                    
					m_oActivity.setError();
				}
            }

            protected override void OnCancelled()
            {
				// A refresh has already put a new task in its place; that one is kept.
				if (m_oActivity.m_oDisplayHitTask == this)
					m_oActivity.m_oDisplayHitTask = null;
            }
        }
    }
}
