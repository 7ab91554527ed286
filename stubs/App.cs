// Stand-in for Android.App of Xamarin.Android: activities on one back stack with results, the action bar,
// alert dialogs and AsyncTask, all run on the host's one UI thread (Android.Runtime.UiThread).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public Type ParentActivity { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
    }

    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public bool HomeAsUp { get; private set; }
        public void SetDisplayHomeAsUpEnabled(bool b) { HomeAsUp = b; }
    }

    public class Activity : ContextWrapper
    {
        static readonly List<Activity> s_oStack = new List<Activity>();
        /// <summary>The back stack, bottom first.</summary>
        public static IReadOnlyList<Activity> Stack => s_oStack;

        Activity m_oCaller;
        int m_iRequestCode = -1;
        Result m_eResult = Result.Canceled;
        Intent m_oResultData;
        View m_oContent;
        IMenu m_oOptionsMenu;

        public Intent Intent { get; set; }
        public ActionBar ActionBar { get; } = new ActionBar();
        public MenuInflater MenuInflater => new MenuInflater(this);
        public bool IsFinishing { get; private set; }
        public bool IsTaskRoot => s_oStack.Count > 0 && s_oStack[0] == this;
        public View ContentView => m_oContent;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() { Finish(); }
        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) { return false; }

        public void SetContentView(int iLayoutResId)
        {
            m_oContent = new LayoutInflater(this).Inflate(iLayoutResId, null, false);
            m_oContent.AttachTo(this);
        }

        public View FindViewById(int iId) { return m_oContent?.FindViewById(iId); }
        public T FindViewById<T>(int iId) where T : View { return (T)FindViewById(iId); }

        public void RunOnUiThread(Action a) { if (UiThread.IsCurrent) a(); else UiThread.Post(a); }

        public void RegisterForContextMenu(View v) { v.ContextMenuActivity = this; }
        public void InvalidateOptionsMenu() { m_oOptionsMenu = null; }

        /// <summary>The options menu as it shows when opened: created once, prepared each time.</summary>
        public IMenu OpenOptionsMenu()
        {
            if (m_oOptionsMenu == null)
            {
                m_oOptionsMenu = new Menu(this);
                OnCreateOptionsMenu(m_oOptionsMenu);
            }
            OnPrepareOptionsMenu(m_oOptionsMenu);
            return m_oOptionsMenu;
        }

        public void StartActivity(Intent oIntent) { StartActivityForResult(oIntent, -1); }
        public void StartActivityForResult(Intent oIntent, int iRequestCode)
        {
            UiThread.Post(() => Launch(oIntent, this, iRequestCode));
        }

        public void SetResult(Result eResult) { SetResult(eResult, null); }
        public void SetResult(Result eResult, Intent oData) { m_eResult = eResult; m_oResultData = oData; }

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            UiThread.Post(() =>
            {
                s_oStack.Remove(this);
                OnDestroy();
                if (m_oCaller != null && m_iRequestCode >= 0 && !m_oCaller.IsFinishing)
                    m_oCaller.OnActivityResult(m_iRequestCode, m_eResult, m_oResultData);
            });
        }

        /// <summary>Starts the activity an intent names; the camera intent is answered by the camera stand-in.</summary>
        public static void Launch(Intent oIntent, Activity oCaller, int iRequestCode)
        {
            if (oIntent.Component == null)
            {
                if (oIntent.Action == "android.media.action.IMAGE_CAPTURE")
                {
                    string sFile = Environment.GetEnvironmentVariable("CAMERA_IMAGE");
                    Android.Graphics.Bitmap oPhoto = string.IsNullOrEmpty(sFile) ? null : Android.Graphics.BitmapFactory.DecodeFile(sFile);
                    HostLog.Write("camera: " + (oPhoto == null ? "no picture (CAMERA_IMAGE unset or unreadable)" : "picture " + sFile));
                    Intent oData = null;
                    if (oPhoto != null) { oData = new Intent(); oData.PutExtra("data", oPhoto); }
                    if (oCaller != null && iRequestCode >= 0)
                        oCaller.OnActivityResult(iRequestCode, oPhoto == null ? Result.Canceled : Result.Ok, oData);
                    return;
                }
                // An intent that no activity handles is only logged here, and the caller gets no
                // result. Android's StartActivity throws ActivityNotFoundException instead.
                HostLog.Write("no activity handles " + oIntent.Action);
                return;
            }
            ResourceTable.Use(oIntent.Component);
            var oActivity = (Activity)Activator.CreateInstance(oIntent.Component, true);
            oActivity.Intent = oIntent;
            oActivity.m_oCaller = oCaller;
            oActivity.m_iRequestCode = iRequestCode;
            oActivity.ActionBar.Title = oIntent.Component.GetCustomAttribute<ActivityAttribute>()?.Label;
            s_oStack.Add(oActivity);
            oActivity.OnCreate(null);
        }
    }

    public class ListActivity : Activity
    {
        public Android.Widget.ListView ListView => FindViewById<Android.Widget.ListView>(Android.Resource.Id.List);
    }

    public class Dialog : Java.Lang.Object
    {
        static readonly List<Dialog> s_oOpen = new List<Dialog>();
        /// <summary>Dialogs now showing, the last on top.</summary>
        public static IReadOnlyList<Dialog> Showing { get { lock (s_oOpen) return s_oOpen.ToList(); } }
        public void Show() { lock (s_oOpen) s_oOpen.Add(this); }
        public void Dismiss() { lock (s_oOpen) s_oOpen.Remove(this); }
    }

    public class AlertDialog : Dialog
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public bool Cancelable { get; private set; } = true;
        readonly List<(string sText, int iWhich, EventHandler<DialogClickEventArgs> h)> m_oButtons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();
        public IEnumerable<string> Buttons => m_oButtons.Select(b => b.sText);

        /// <summary>Presses the button with this text: its handler runs, then the dialog closes.</summary>
        public bool Press(string sText)
        {
            var b = m_oButtons.FirstOrDefault(x => string.Equals(x.sText, sText, StringComparison.OrdinalIgnoreCase));
            if (b.sText == null) return false;
            Dismiss();
            b.h?.Invoke(this, new DialogClickEventArgs(b.iWhich));
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog m_oDialog = new AlertDialog();
            public Builder(Context oContext) { }
            public Builder SetTitle(string s) { m_oDialog.Title = s; return this; }
            public Builder SetMessage(string s) { m_oDialog.Message = s; return this; }
            public Builder SetCancelable(bool b) { m_oDialog.Cancelable = b; return this; }
            public Builder SetPositiveButton(string s, EventHandler<DialogClickEventArgs> h) { m_oDialog.m_oButtons.Add((s, -1, h)); return this; }
            public Builder SetNegativeButton(string s, EventHandler<DialogClickEventArgs> h) { m_oDialog.m_oButtons.Add((s, -2, h)); return this; }
            public AlertDialog Create() { return m_oDialog; }
            public AlertDialog Show() { m_oDialog.Show(); return m_oDialog; }
        }
    }
}

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int iWhich) { Which = iWhich; }
        public int Which { get; }
    }
}

namespace Android.OS
{
    /// <summary>Runs RunInBackground on a worker; OnPostExecute or OnCancelled is posted to the UI thread.</summary>
    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        volatile bool m_bCancelled;
        public bool IsCancelled => m_bCancelled;

        protected abstract TResult RunInBackground(params TParams[] @params);
        protected virtual void OnPostExecute(TResult result) { }
        protected virtual void OnCancelled() { }

        /// <summary>
        /// The stub only sets the flag and always returns true, ignoring bMayInterruptIfRunning.
        /// Android interrupts a running worker when asked and returns false for a task that has
        /// already finished or been cancelled.
        /// </summary>
        public bool Cancel(bool bMayInterruptIfRunning) { m_bCancelled = true; return true; }

        /// <summary>
        /// The stub runs again on every call. Android throws IllegalStateException when an
        /// AsyncTask is executed a second time.
        /// </summary>
        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            UiThread.BeginWork();
            Task.Run(() =>
            {
                TResult tResult = default(TResult);
                try { tResult = RunInBackground(@params); }
                catch (Exception ex) { HostLog.Write("exception in " + GetType().Name + ": " + ex); }
                UiThread.Post(() => { if (m_bCancelled) OnCancelled(); else OnPostExecute(tResult); });
                UiThread.EndWork();
            });
            return this;
        }
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> m_oValues = new Dictionary<string, object>();
        public Java.Lang.Object Get(string sKey) { return m_oValues.TryGetValue(sKey, out object o) ? Java.Lang.Object.Wrap(o) : null; }
    }

    /// <summary>A view's handler: present while the view is attached to an activity's window.</summary>
    public class Handler : Java.Lang.Object
    {
        public bool Post(Action a) { UiThread.Post(a); return true; }
    }
}
