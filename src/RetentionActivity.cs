/*
 * Lets the user pick one of three fixed retention choices and returns the chosen text to the
 * calling activity. The current choice arrives as the "Retention" string extra and preselects the
 * spinner when it matches a list entry. OK returns the selected text under the same extra with
 * Result.Ok. Cancel or the action bar Up button returns Result.Canceled with no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Content.PM;

namespace TrainMobileID
{
    //************************************************************************
    //************************************************************************

    [Activity(Label = "RetentionActivity", Theme = "@style/AppTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ParentActivity = typeof(MainActivity), ScreenOrientation = Android.Content.PM.ScreenOrientation.FullUser)]
    public class RetentionActivity : Activity
    {
        /// <summary>
        /// Set in OnCreate and read in btnOK_Click, so OK relies on OnCreate having already run.
        /// </summary>
        private Spinner m_spinRetention;

        //************************************************************************

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.Title = Common.getAppName(this);
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetContentView(Resource.Layout.activity_retention);

            // Spinner
            m_spinRetention = FindViewById<Spinner>(Resource.Id.spinRetention);
            // This is null when the caller sent no extra; Contains below is then false and nothing
            // is preselected.
            string retentionString = Intent.GetStringExtra("Retention");

            // The same strings are both shown and returned, so any caller comparing the returned
            // value must use exactly this text.
            List<string> retentionStrings = new List<string>();
            retentionStrings.Add("6 Hours");
            retentionStrings.Add("10 Transactions");
            retentionStrings.Add("20 Transactions");

            ArrayAdapter<string> oAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, retentionStrings);
            oAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            m_spinRetention.Adapter = oAdapter;

            // An unknown or missing value leaves the spinner on its default first entry, "6
            // Hours".
            if(retentionStrings.Contains(retentionString))
            {
                m_spinRetention.SetSelection(((ArrayAdapter)m_spinRetention.Adapter).GetPosition(retentionString));
            }
        }

        //************************************************************************
        //************************************************************************

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The Up arrow goes through the Cancel path so the caller gets Result.Canceled rather
            // than a bare navigation.
            if (id == Android.Resource.Id.Home)
            {
                btnCancel_Click(null);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        //************************************************************************
        //************************************************************************

        [Java.Interop.Export("btnCancel_Click")]
        public void btnCancel_Click(View view)
        {
            // An empty intent still goes back with the canceled result; the Export attribute lets
            // a layout onClick handler reach this method by name.
            Intent dataIntent = new Intent();
            SetResult(Result.Canceled, dataIntent);
            Finish();
        }

        //************************************************************************

        [Java.Interop.Export("btnOK_Click")]
        public void btnOK_Click(View view)
        {
            // This is the value returned only when the spinner reports no selected item.
            string retentionStr = "10 Transactions";

            if (m_spinRetention.SelectedItem != null)
            {
                retentionStr = m_spinRetention.SelectedItem.ToString();
            }

            Intent dataIntent = new Intent();
            dataIntent.PutExtra("Retention", retentionStr);
            SetResult(Result.Ok, dataIntent);
            Finish();
        }
    }

    //************************************************************************
    //************************************************************************
}
