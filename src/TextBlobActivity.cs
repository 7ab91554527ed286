/*
 * Shows a title and a long text passed in the starting Intent, and lets the user shrink or grow
 * the text from the options menu. The size is read from AppPreferences when the screen is created
 * and written back on every change, so the next opening starts at the last chosen size.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace TrainMobileID {
    [Activity(Label = "TextBlobActivity", ParentActivity = typeof(DisplayRecordActivity), Theme = "@style/AppTheme", 
              ScreenOrientation = ScreenOrientation.FullUser, ConfigurationChanges = ConfigChanges.Orientation| ConfigChanges.ScreenSize)]
    public class TextBlobActivity : Activity
    {
        string m_sTitle = "";
        string m_sTextBlob = "";
        AppPreferences m_oAppPreferences;
        TextView m_txtTextBlob;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.Title = Common.getAppName(this);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetContentView(Resource.Layout.activity_text_blob);

            m_oAppPreferences = new AppPreferences(this);
            // The stored size is applied to the TextView before the text is set, and the TextSize
            // setter takes the value in scaled pixels.
            float fSize = m_oAppPreferences.getTextBlobSize();

            m_sTitle = Intent.GetStringExtra("Title");
            m_sTextBlob = Intent.GetStringExtra("TextBlob");

            ActionBar.Subtitle = m_sTitle;
            m_txtTextBlob = FindViewById<TextView>(Resource.Id.txtTextBlob);

            m_txtTextBlob.TextSize = fSize;
            Common.setText(this, m_txtTextBlob, m_sTextBlob);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_text_blob, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            float fSize = m_txtTextBlob.TextSize;

            // TextSize reads back in pixels, so it is divided by the scaled density (display density
            // times the font scale) before stepping; e.g. 32 px at scaled density 2.0 gives 16, and one step up sets 17.
            fSize = (fSize / Resources.DisplayMetrics.ScaledDensity);

            switch (item.ItemId) {
                // Respond to the action bar's Up/Home button
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                case Resource.Id.action_font_smaller:
                    // Decrease applies only while the size is above 1, so it cannot step from 1
                    // down to 0; the click is still reported as handled.
                    if (fSize > 1) {
                        fSize--;
                        m_txtTextBlob.TextSize = fSize;
                        m_oAppPreferences.putTextBlobSize(fSize);
                    }
                    return true;
                case Resource.Id.action_font_larger:
                    // Increase has no upper bound, and each step is saved at once.
                    fSize++;
                    m_txtTextBlob.TextSize = fSize;
                    m_oAppPreferences.putTextBlobSize(fSize);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
