/*
 * Shows up to two fingerprint images from a transaction passed as JSON in the launching intent,
 * each with its finger label. Each image appears only when its file path is non-empty and the file
 * exists. Tapping an image rereads that file's bytes and opens DisplayImageActivity with the bytes
 * and the label. The home button and btnCancel_Click both end the activity with a canceled result.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;

namespace TrainMobileID
{
	[Activity(Label = "ViewPrintsActivity", ScreenOrientation = ScreenOrientation.FullUser, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/AppTheme")]
	public class ViewPrintsActivity: Activity
	{
		TextView m_txtFinger1, m_txtFinger2;
		ImageView m_imgFP1, m_imgFP2;
		string m_sLastError = "";
		Transaction m_oTransaction;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			this.ActionBar.Title = Common.getAppName(this); ;
			this.ActionBar.SetDisplayHomeAsUpEnabled(true);

			// Set our view from the "ViewPrints" layout resource
			SetContentView(Resource.Layout.activity_view_prints);

			// The "Transaction" extra must hold the JSON of a Transaction, because the code below
			// uses m_oTransaction without a null check.
			m_oTransaction = JsonConvert.DeserializeObject<Transaction>(this.Intent.GetStringExtra("Transaction"));

			m_txtFinger1 = (TextView)FindViewById(Resource.Id.txtFinger1);
			m_imgFP1 = (ImageView)FindViewById(Resource.Id.imgFP1);
			m_txtFinger2 = (TextView)FindViewById(Resource.Id.txtFinger2);
			m_imgFP2 = (ImageView)FindViewById(Resource.Id.imgFP2);

			// The finger 1 label, image and tap handler are set only when the path is non-empty
			// and the file exists; otherwise the views keep their layout defaults.
			if (!String.IsNullOrEmpty(m_oTransaction.getFinger1FileNameBMP()))
			{
				Java.IO.File file = new Java.IO.File(m_oTransaction.getFinger1FileNameBMP());
				if (file.Exists())
				{
					Common.setText(this, m_txtFinger1, m_oTransaction.getStringForFinger(m_oTransaction.getFinger1()));
					Bitmap myBitmap = BitmapFactory.DecodeFile(file.AbsolutePath);
					Common.setBitmap(this, m_imgFP1, myBitmap);
					// The handler reads the path and label from the transaction again at tap time
					// instead of reusing the decoded bitmap.
					m_imgFP1.Click += delegate
					{
						imgOnClick(m_oTransaction.getFinger1FileNameBMP(), m_oTransaction.getStringForFinger(m_oTransaction.getFinger1()));
					};
				}
			}
			// Same steps as for finger 1, applied to the second finger's views.
			if (!String.IsNullOrEmpty(m_oTransaction.getFinger2FileNameBMP()))
			{
				Java.IO.File file = new Java.IO.File(m_oTransaction.getFinger2FileNameBMP());
				if (file.Exists())
				{
					Common.setText(this, m_txtFinger2, m_oTransaction.getStringForFinger(m_oTransaction.getFinger2()));
					Bitmap myBitmap = BitmapFactory.DecodeFile(file.AbsolutePath);
					Common.setBitmap(this, m_imgFP2, myBitmap);
					m_imgFP2.Click += delegate
					{
						imgOnClick(m_oTransaction.getFinger2FileNameBMP(), m_oTransaction.getStringForFinger(m_oTransaction.getFinger2()));
					};
				}
			}
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var itemId = item.ItemId;
			if (itemId == Android.Resource.Id.Home)
			{
				// Up navigation reuses the cancel handler, so it also returns a canceled result.
				btnCancel_Click(null);
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
		private void imgOnClick(string sFileName, string sText)
		{
			try
			{
				int iRes = 0;
				byte[] baTmp = { };
				// A nonzero return from readFile marks failure, and the message left in
				// m_sLastError is shown in the alert.
				iRes = Common.readFile(sFileName, ref baTmp, ref m_sLastError);
				if (iRes != 0)
				{
					Common.makeAlert(this, Common.getAppName(this), m_sLastError);
					return;
				}
				var imageIntent = new Intent(this, typeof(DisplayImageActivity));
				imageIntent.PutExtra("Name", sText);
				// The whole file is passed as a byte array extra rather than as a path.
				imageIntent.PutExtra("Image", baTmp);
				this.StartActivity(imageIntent);
			}
			catch (Exception ex)
			{
				m_sLastError = "Error (imgFP.Click): " + ex.Message;
				Common.makeAlert(this, Common.getAppName(this), m_sLastError);
			}
		}
		[Java.Interop.Export("btnCancel_Click")]
		public void btnCancel_Click(View view)
		{
			Intent intent = new Intent();
			// Sets a canceled result with an empty intent before finishing.
			SetResult(Result.Canceled, intent);
			Finish();
		}
	}
}
