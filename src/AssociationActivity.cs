/*
 * Shows a form with a moniker field, a description field and a capture-photo checkbox, then hands
 * the entries back to the activity that started it. The checkbox starts from the caller's
 * "CaptureAssociationPhoto" extra. Tapping OK or pressing Done on the description keyboard returns
 * Ok with "Moniker", "Description" and "CapturePhoto" extras. The action-bar Up button returns
 * Canceled with no data. The caller receives either result only if it started this screen for a
 * result.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics;

namespace TrainMobileID
{
    /// <summary>
    /// Handling orientation and screen-size changes here keeps the activity from being recreated on
    /// rotation, so OnCreate runs once and the typed text stays in place.
    /// </summary>
    [Activity(Label = "AssociationActivity",
        Theme = "@style/AppTheme", ParentActivity = typeof(MainActivity),
        ScreenOrientation = ScreenOrientation.FullUser,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class AssociationActivity : Activity
    {
        EditText m_txtMoniker;
        EditText m_txtDescription;
        CheckBox m_chkCapturePhoto;
        Button m_btnOK;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.Title = Common.getAppName(this);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.activity_association);
            m_txtMoniker = FindViewById<EditText>(Resource.Id.txtMoniker);
            m_txtDescription = FindViewById<EditText>(Resource.Id.txtDescription);
            m_chkCapturePhoto =  FindViewById<CheckBox>(Resource.Id.chkCapturePhoto);
            m_btnOK = FindViewById<Button>(Resource.Id.btnOK);
            m_txtDescription.EditorAction += HandleEditorAction;
            // If the caller passed no such extra, the checkbox starts unchecked.
            m_chkCapturePhoto.Checked = Intent.GetBooleanExtra("CaptureAssociationPhoto", false);
        }
        void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Defaults to unhandled so keyboard actions other than Done keep their normal
            // behaviour.
            e.Handled = false;
            switch (e.ActionId)
            {
                case ImeAction.Done:
                    // The view argument is not used, so null is passed.
                    btnOK_Click(null);
                    e.Handled = true;
                    break;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch(item.ItemId)
            {
                // The Up arrow cancels and returns to the caller, rather than navigating to the
                // declared parent activity.
                case Android.Resource.Id.Home:
                    btnCancel_Click(null);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The Export attribute makes the method callable from Java, so a layout can bind a
        /// button's click to it by name.
        /// </summary>
        [Java.Interop.Export]
        public void btnOK_Click(View view)
        {
            Intent oLogonDataIntent;
            oLogonDataIntent = new Intent();
            // Empty fields are sent as empty strings; nothing is checked before returning.
            oLogonDataIntent.PutExtra("Moniker", m_txtMoniker.Text.ToString());
            oLogonDataIntent.PutExtra("Description", m_txtDescription.Text.ToString());
            if (m_chkCapturePhoto.Checked)
            {
                oLogonDataIntent.PutExtra("CapturePhoto", true);
            }
            else
            {
                oLogonDataIntent.PutExtra("CapturePhoto", false);
            }
            // The result must be set before Finish so the caller receives it.
            SetResult(Result.Ok, oLogonDataIntent);
            Finish();
        }

        [Java.Interop.Export]
        public void btnCancel_Click(View view)
        {
            Intent oLogonDataIntent;
            oLogonDataIntent = new Intent();
            // The intent carries no extras, so the caller gets nothing to read on cancel.
            SetResult(Result.Canceled, oLogonDataIntent);
            Finish();
        }
    }
}
