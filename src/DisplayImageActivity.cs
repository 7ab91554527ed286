/*
 * Displays an image passed in as bytes in the Intent under "Image", with the "Name" extra shown as
 * the action bar subtitle. Tapping the image or the Up arrow closes the screen.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace TrainMobileID
{
    [Activity(Label = "DisplayImageActivity", Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.FullUser, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    class DisplayImageActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.ActionBar.Title = Common.getAppName(this);
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            // Create our view from the resource
            SetContentView(Resource.Layout.activity_display_image);
            string sName = this.Intent.GetStringExtra("Name");
            this.ActionBar.Subtitle = sName;
            // Bitmap image
            byte[] bytes = this.Intent.GetByteArrayExtra("Image");
            ImageView imageView = (ImageView)FindViewById(Resource.Id.imgImage); ;

            // Decodes the whole array; DeviceInfoActivity sends PNG bytes under this key.
            Bitmap bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            imageView.SetImageBitmap(bitmap);
            // FitCenter scales the barcode to fit inside the view, keeping its aspect ratio and
            // centering it.
            imageView.SetScaleType(ImageView.ScaleType.FitCenter);
            // Passes null because btnCancel_Click never reads its view argument.
            imageView.Click += (sender, e) => { btnCancel_Click(null); }; // Click on the image to exit
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Cancel + Finish
                    btnCancel_Click(null);
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Export lets the layout bind this method by name.
        /// </summary>
        [Java.Interop.Export("btnCancel_Click")]
        public void btnCancel_Click(View view)
        {
            Finish();
        }
    }
}
