/*
 * Edits the review status and review comment of one transaction and returns the updated
 * transaction to the caller. The caller supplies the transaction as JSON, plus parallel arrays of
 * status values and their descriptions and a count of entries. The spinner lists the descriptions
 * and is preselected from the transaction's current status value. On OK the chosen description is
 * mapped back to its value by index, the comment is copied in, and the transaction is serialized
 * back under the "Transaction" extra with Result.Ok. Cancel, the Up button, or an empty status
 * list give Result.Canceled.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace TrainMobileID
{
	//****************************************************************
	//****************************************************************

	[Activity(Label = "ReviewActivity", Theme = "@style/AppTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ParentActivity = typeof(MainActivity), ScreenOrientation = Android.Content.PM.ScreenOrientation.FullUser)]
	public class ReviewActivity : Activity
	{
		private Spinner m_oSpinnerReviewStatus;
		private EditText m_oTextComment;
		private Transaction m_oTransaction;
		/// <summary>
		/// Parallel to m_sReviewStatusDescriptions, so entry i of each array describes the same
		/// status; m_iNumReviewStatusValues bounds both loops that walk them.
		/// </summary>
		private int[] m_iReviewStatusVals;
		private string[] m_sReviewStatusDescriptions;
		private int m_iNumReviewStatusValues;

		//****************************************************************

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            this.ActionBar.Title = Common.getAppName(this);
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetContentView(Resource.Layout.activity_review);

			// This is a deserialized copy, so edits made here reach the caller only through the
			// JSON result built in btnOK_Click.
			m_oTransaction = JsonConvert.DeserializeObject<Transaction>(Intent.GetStringExtra("Transaction"));
			m_iReviewStatusVals = Intent.GetIntArrayExtra("ReviewStatusVals");
			m_sReviewStatusDescriptions = Intent.GetStringArrayExtra("ReviewStatusDescriptions");
			// Defaults to 0 when the extra is absent, in which case neither loop matches anything.
			m_iNumReviewStatusValues = Intent.GetIntExtra("NumReviewStatusValues", 0);

			// Spinner
			m_oSpinnerReviewStatus = this.FindViewById<Spinner>(Resource.Id.spinReviewStatus);
			m_oTextComment = this.FindViewById<EditText>(Resource.Id.txtComment);
			// Lets the keyboard's Done key on the comment field submit the form the same way as
			// OK.
			m_oTextComment.EditorAction += HandleEditorAction;

			List<string> stringData = m_sReviewStatusDescriptions.ToList();
			// With no descriptions no adapter is set, so SelectedItem stays null and OK later
			// falls through to cancel.
			if (stringData.Count > 0)
			{
				ArrayAdapter<string> oAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, stringData);
				oAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
				m_oSpinnerReviewStatus.Adapter = oAdapter;

				// The loop does not stop at a match, so if several values equal the transaction's
				// value, the last one wins; GetPosition then picks the first adapter entry with
				// that description text.
				for (int i = 0; i < m_iNumReviewStatusValues; i++)
				{
					if (m_oTransaction.getReviewStatusVal() == m_iReviewStatusVals[i])
					{
						m_oSpinnerReviewStatus.SetSelection(((ArrayAdapter)m_oSpinnerReviewStatus.Adapter).GetPosition(m_sReviewStatusDescriptions[i]));
					}
				}
			}

			// A null or empty stored comment leaves the field as the layout defines it.
			if (!string.IsNullOrEmpty(m_oTransaction.getReviewComment()))
			{
				Common.setText(this, m_oTextComment, m_oTransaction.getReviewComment());
			}
		}

        //************************************************************************

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                btnCancel_Click(null);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        //************************************************************************

        void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			// Other IME actions stay unhandled so the system's default behaviour still applies to
			// them.
			e.Handled = false;

			if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
			{
				this.btnOK_Click(null);
				e.Handled = true;
			}
		}

		//************************************************************************
		//************************************************************************

		[Java.Interop.Export("btnCancel_Click")]
		public void btnCancel_Click(View view)
		{
			Intent dataIntent = new Intent();
			SetResult(Result.Canceled, dataIntent);
			Finish();
		}

		//************************************************************************

		[Java.Interop.Export("btnOK_Click")]
		public void btnOK_Click(View view)
		{
            // With no selection there is no status to save, so the activity returns as canceled
            // instead of writing anything.
            if(m_oSpinnerReviewStatus.SelectedItem == null)
            {
                btnCancel_Click(view);
                return;
            }

			if (m_oSpinnerReviewStatus.SelectedItem != null)
			{
				for (int i = 0; i < m_iNumReviewStatusValues; i++)
				{
					// Matching is by description text; with duplicate descriptions the last
					// matching index sets the value, and if none matches the transaction keeps its
					// previous status.
					if (m_oSpinnerReviewStatus.SelectedItem.ToString() == m_sReviewStatusDescriptions[i])
					{
						m_oTransaction.setReviewStatusVal(m_iReviewStatusVals[i]);
					}
				}
			}

			// The comment is always overwritten, so clearing the field stores an empty string.
			m_oTransaction.setReviewComment(m_oTextComment.Text.ToString());

			Intent dataIntent = new Intent();
			dataIntent.PutExtra("Transaction", JsonConvert.SerializeObject(m_oTransaction));
			SetResult(Result.Ok, dataIntent);
			Finish();
		}
	}

	//****************************************************************
	//****************************************************************
}
