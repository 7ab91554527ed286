/*
 * Shows device and app details in text fields, and turns a tapped field into a PDF417 barcode that
 * DisplayImageActivity displays. OnCreate creates the preferences object before fillInfoFields
 * reads from it. Each field is filled inside its own try block, so one failure skips only that
 * field. Only a failure while attaching the click handlers makes fillInfoFields return nonzero,
 * and OnCreate then shows m_sLastError in an alert. The Up arrow and the OK button both finish the
 * screen with Result.Ok.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.IO;
using ZXing.Mobile;

namespace TrainMobileID
{
    [Activity(Label = "DeviceInfoActivity", Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.FullUser, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class DeviceInfoActivity : Activity
    {

        /// <summary>
        /// Set by fillInfoFields just before it returns 1, and read by OnCreate as the alert text.
        /// </summary>
        private string m_sLastError = "";
        private AppPreferences m_oAppPreferences; // Preferences

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.ActionBar.Title = Common.getAppName(this);
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            // Create our view from the resource
            SetContentView(Resource.Layout.activity_device_info);
            int iErr = 0;
            // Must exist before fillInfoFields runs, since that method reads the machine name,
            // device id, scanner SDK and URL from it.
            m_oAppPreferences = new AppPreferences(this);
            // Populate fields
            iErr = fillInfoFields();
            // Nonzero only when wiring the click handlers fails; exceptions from filling
            // individual fields are swallowed.
            if (iErr != 0)
            {
                Common.makeAlert(this, Common.getAppName(this), m_sLastError);
            }

        }
        /// <summary>
        /// Fillin general info fields for device
        /// </summary>
        /// <returns></returns>
        private int fillInfoFields()
        {
            try
            {
                // A failure here, such as a missing permission, skips only this field and not the
                // ones after it.
                Common.setText(this, Resource.Id.txtPhoneMachineName, m_oAppPreferences.getMachine()); // Might not have permissions
            }
            catch (System.Exception)
            { }
            // Strings from telephone permission required
            try
            {
                Common.setText(this, Resource.Id.txtPhoneSerialNumber, Common.getTelephonyDeviceId(this));
            }
            catch (System.Exception)
            { }
            try
            {
                Common.setText(this, Resource.Id.txtPhoneSIM, Common.getTelephonySimSerialNumber(this));
            }
            catch (System.Exception)
            { }
            // General
            try
            {
                Common.setText(this, Resource.Id.txtScannerSerialNumber, m_oAppPreferences.getDeviceId());
            }
            catch (System.Exception)
            { }
            try
            {
                Common.setText(this, Resource.Id.txtScannerSDK, m_oAppPreferences.getScannerSDK());
            }
            catch (System.Exception)
            { }
            try
            {
                // Combines the app name with the numeric VersionCode, so version code 12 gives
                // "Android.TrainMobileID v12".
                Common.setText(this, Resource.Id.txtDeviceInfoAppVersion, Constants.m_sMUAppName
                    + " v" + this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionCode.ToString());
            }
            catch (System.Exception)
            { }
            try
            {
                // Specified by user
                Common.setText(this, Resource.Id.txtDeviceInfoURL, m_oAppPreferences.getURL());
            }
            catch (System.Exception)
            { }

            // Setting actions for images
            try
            {
                ((EditText)FindViewById(Resource.Id.txtPhoneSerialNumber)).Click += txtOnClick;
                ((EditText)FindViewById(Resource.Id.txtPhoneSIM)).Click += txtOnClick;
                ((EditText)FindViewById(Resource.Id.txtScannerSerialNumber)).Click += txtOnClick;

            }
            catch (System.Exception ex)
            {
                // Reached if any of the three views is missing or is not an EditText, because the
                // cast or the event subscription then throws.
                m_sLastError = "Error (fillInfoFields): " + ex.Message;
                return (1);
            }

            return 0;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The Up arrow, enabled in OnCreate, closes the screen the same way as the OK
                // button.
                case Android.Resource.Id.Home:
                    // Cancel + Finish
                    btnOK_Click(null);
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Click on info string
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtOnClick(object sender, EventArgs e)
        {
            // The sender is one of the three EditTexts wired in fillInfoFields, and EditText
            // derives from TextView, so this cast holds.
            TextView view = (TextView)sender;
            string sText = view.Text;
            var writer = new BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.PDF_417,
                Options =
                {
                    Margin = 10
                },
                Renderer = new BitmapRenderer()
            };

            var bitmap = writer.Write(sText);
            MemoryStream ostream = new MemoryStream();
            // Compressed to PNG bytes so the image can travel as an Intent extra and be decoded
            // again by DisplayImageActivity.
            bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, ostream);
            byte[] imageBytes = ostream.ToArray();
            // Load image
            Intent intent = new Intent(this, typeof(DisplayImageActivity));
            // The keys "Name" and "Image" must match the ones DisplayImageActivity reads. For
            // example, a Tag of "SIM" and a text of "123" give "SIM: 123".
            intent.PutExtra("Name", view.Tag + ": " + sText);
            intent.PutExtra("Image", imageBytes);
            StartActivity(intent);
        }

        /// <summary>
        /// Export makes the method callable by name from the layout, and OnOptionsItemSelected
        /// calls it with null, so it never reads view.
        /// </summary>
        [Java.Interop.Export("btnOK_Click")]
        public void btnOK_Click(View view)
        {
            Intent returnIntent = new Intent();
            // Reports Ok with an empty Intent to whatever activity is waiting on a result.
            SetResult(Result.Ok, returnIntent); // Have to do this for intent access
            Finish();
        }
    }
}
