// The host: plays Android's part for the app. It starts the activity whose [Activity] has MainLauncher = true,
// then reads one typed command a line, runs it on the UI thread, lets queued work settle and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

static class Program
{
    static readonly TimeSpan s_tsSettle = TimeSpan.FromSeconds(30);
    static Menu s_oContextMenu;
    static Activity s_oContextActivity;

    static int Main()
    {
        UiThread.Attach();
        Assembly oApp = typeof(TrainMobileID.Resource).Assembly;
        Type tLauncher = oApp.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        Activity.Launch(new Intent(Application.Context, tLauncher), null, -1);
        Print();
        UiThread.Pump(s_tsSettle);
        Print();
        string sLine;
        while (Activity.Stack.Count > 0 && (sLine = Console.ReadLine()) != null)
        {
            sLine = sLine.Trim();
            if (sLine.Length == 0) continue;
            Console.WriteLine("> " + sLine);
            if (sLine == "quit") break;
            try { Run(sLine); }
            catch (Exception ex) { Console.WriteLine("error: " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message); }
            UiThread.Pump(s_tsSettle);
            Print();
        }
        if (Activity.Stack.Count == 0) Console.WriteLine("(the app has closed)");
        return 0;
    }

    static Activity Top => Activity.Stack.Count > 0 ? Activity.Stack[Activity.Stack.Count - 1] : null;

    static void Run(string sLine)
    {
        string[] asPart = sLine.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string sArg = asPart.Length > 1 ? sLine.Substring(sLine.IndexOf(' ') + 1).Trim() : null;
        Activity a = Top;
        switch (asPart[0])
        {
            case "screen": break;
            case "click": Tap(Find(a, sArg)); break;
            case "check": Tap(Find(a, sArg)); break;
            case "type": ((TextView)Find(a, asPart[1])).Text = asPart.Length > 2 ? asPart[2] : ""; break;
            case "done":
                if (!((TextView)Find(a, sArg)).OnEditorAction(Android.Views.InputMethods.ImeAction.Done)) Console.WriteLine("(the action key was not handled)");
                break;
            case "select":
                var sp = (Spinner)Find(a, asPart[1]);
                int iItem = Enumerable.Range(0, sp.Adapter.Count).FirstOrDefault(i => sp.Adapter.GetItem(i)?.ToString() == asPart[2], -1);
                if (iItem < 0) throw new ArgumentException("no item " + asPart[2]);
                sp.SetSelection(iItem);
                break;
            case "item": TouchRow(a, int.Parse(sArg), false); break;
            case "swipe": TouchRow(a, int.Parse(sArg), true); break;
            case "long":
                int iRow = int.Parse(sArg);
                ListView lv = List(a);
                if (lv.ContextMenuActivity == null) throw new InvalidOperationException("the list has no context menu");
                var oInfo = new AdapterView.AdapterContextMenuInfo(lv.GetChildAt(iRow), iRow, lv.Adapter.GetItemId(iRow));
                s_oContextMenu = new Menu(a, oInfo);
                s_oContextActivity = lv.ContextMenuActivity;
                s_oContextActivity.OnCreateContextMenu(s_oContextMenu, lv, oInfo);
                return;
            case "menu":
                if (sArg == null) { PrintMenu("menu", a.OpenOptionsMenu()); break; }
                if (s_oContextMenu != null && s_oContextActivity == a)
                {
                    IMenuItem ci = Item(s_oContextMenu, sArg);
                    s_oContextMenu = null;
                    a.OnContextItemSelected(ci);
                }
                else a.OnOptionsItemSelected(Item(a.OpenOptionsMenu(), sArg));
                break;
            case "up": a.OnOptionsItemSelected(new MenuItem { ItemId = Android.Resource.Id.Home }); break;
            case "back":
                AlertDialog d = Dialog.Showing.OfType<AlertDialog>().LastOrDefault();
                // Android's back key cancels a cancelable dialog, which also runs its cancel
                // listener; the host calls Dismiss instead, and leaves a dialog that is not
                // cancelable open, as Android does.
                if (d != null) { if (d.Cancelable) d.Dismiss(); }
                else a.OnBackPressed();
                break;
            case "dialog":
                AlertDialog od = Dialog.Showing.OfType<AlertDialog>().LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
                if (!od.Press(sArg)) throw new ArgumentException("the dialog has no button " + sArg);
                break;
            case "wait": UiThread.Pump(TimeSpan.FromSeconds(double.Parse(sArg, System.Globalization.CultureInfo.InvariantCulture)), false); break;
            default: throw new ArgumentException("unknown command " + asPart[0]);
        }
        // Every command but long ends here and drops the context menu, so menu has to come
        // directly after long to pick a context item; long returns before this line to keep it.
        s_oContextMenu = null;
    }

    static IMenuItem Item(IMenu m, string sIdName)
    {
        IMenuItem i = m.Items.FirstOrDefault(x => ResourceTable.IdName(x.ItemId) == sIdName);
        if (i == null || !i.IsVisible) throw new ArgumentException("no menu item " + sIdName);
        return i;
    }

    static ListView List(Activity a)
    {
        return Views(a.ContentView).OfType<ListView>().FirstOrDefault(v => Shown(v)) ?? throw new InvalidOperationException("no list on this screen");
    }

    /// <summary>A tap, or a swipe to the right across the row, as touch events to the list.</summary>
    static void TouchRow(Activity a, int iRow, bool bSwipe)
    {
        ListView lv = List(a);
        View row = lv.GetChildAt(iRow) ?? throw new ArgumentException("no row " + iRow);
        float fY = row.Top + row.Height / 2f, fX = 20;
        long t = Environment.TickCount64;
        var aoEvents = new List<MotionEvent> { MotionEvent.Obtain(t, t, MotionEventActions.Down, fX, fY, 0) };
        if (bSwipe)
            for (int i = 1; i <= 5; i++)
                aoEvents.Add(MotionEvent.Obtain(t, t + 20 * i, MotionEventActions.Move, fX + lv.Width * 0.15f * i, fY, 0));
        aoEvents.Add(MotionEvent.Obtain(t, t + (bSwipe ? 120 : 60), MotionEventActions.Up, bSwipe ? fX + lv.Width * 0.75f : fX, fY, 0));
        foreach (MotionEvent e in aoEvents) lv.DispatchTouchEvent(e);
    }

    /// <summary>A tap on a view goes to the nearest view that takes touches, as on a screen.</summary>
    static void Tap(View v)
    {
        View t = v;
        while (t != null && !t.HasClickHandler && !t.HasTouchHandler && !t.Clickable) t = t.Parent;
        if (t == null) throw new InvalidOperationException("nothing there takes a tap");
        // A disabled view prints a note here, while Android drops the tap without a sign.
        if (!t.Enabled) { Console.WriteLine("(not enabled)"); return; }
        if (t.HasTouchHandler && !t.HasClickHandler)
        {
            long l = Environment.TickCount64;
            t.DispatchTouchEvent(MotionEvent.Obtain(l, l, MotionEventActions.Down, 1, 1, 0));
            t.DispatchTouchEvent(MotionEvent.Obtain(l, l + 50, MotionEventActions.Up, 1, 1, 0));
        }
        else t.PerformClick();
    }

    static View Find(Activity a, string sName)
    {
        View v = Views(a?.ContentView).FirstOrDefault(x => Shown(x) && (sName.StartsWith("text:")
            ? Text(x) == sName.Substring(5) : ResourceTable.IdName(x.Id) == sName));
        return v ?? throw new ArgumentException("no view " + sName + " on this screen");
    }

    static bool Shown(View v) { for (; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false; return true; }

    static IEnumerable<View> Views(View v)
    {
        if (v == null) yield break;
        yield return v;
        if (v is ViewGroup g) foreach (View c in g.Children) foreach (View d in Views(c)) yield return d;
    }

    static string Text(View v) { return v is TextView tv ? tv.Text : v is TextSwitcher ts ? ts.Text : null; }

    static void Print()
    {
        Activity a = Top;
        if (a != null)
        {
            Console.WriteLine("== " + a.GetType().Name + ": " + a.ActionBar.Title + (string.IsNullOrEmpty(a.ActionBar.Subtitle) ? "" : " / " + a.ActionBar.Subtitle) + (a.ActionBar.HomeAsUp ? " [up]" : ""));
            PrintView(a.ContentView, 1);
        }
        foreach (AlertDialog d in Dialog.Showing.OfType<AlertDialog>())
            Console.WriteLine("dialog: " + d.Title + " | " + d.Message + " | " + string.Join(" ", d.Buttons.Select(b => "[" + b + "]")));
        if (s_oContextMenu != null) PrintMenu("context menu: " + s_oContextMenu.HeaderTitle, s_oContextMenu);
        foreach (string s in HostLog.Drain()) Console.WriteLine(s);
    }

    static void PrintMenu(string sTitle, IMenu m)
    {
        Console.WriteLine(sTitle);
        foreach (IMenuItem i in m.Items.Where(x => x.IsVisible))
            Console.WriteLine("  " + ResourceTable.IdName(i.ItemId) + ": " + i.Title + (i.IsCheckable ? (i.IsChecked ? " [x]" : " [ ]") : ""));
    }

    static void PrintView(View v, int iDepth)
    {
        if (v == null || v.Visibility == ViewStates.Gone) return;
        string sName = ResourceTable.IdName(v.Id);
        var l = new List<string>();
        if (v is TextView tv)
        {
            l.Add("\"" + (tv.IsPassword ? new string('*', tv.Text.Length) : tv.Text) + "\"");
            if (!string.IsNullOrEmpty(tv.Error)) l.Add("error: " + tv.Error);
            if (v is CheckBox cb) l.Add(cb.Checked ? "[x]" : "[ ]");
        }
        else if (v is TextSwitcher ts) l.Add("\"" + ts.Text + "\"");
        else if (v is ImageView iv) l.Add(iv.Bitmap != null ? "image " + iv.Bitmap.Width + "x" + iv.Bitmap.Height : iv.Drawable != null ? "image" : "no image");
        else if (v is ProgressBar pb) l.Add("progress " + pb.Progress);
        else if (v is Spinner sp) l.Add("\"" + sp.SelectedItem + "\" of " + string.Join(", ", Enumerable.Range(0, sp.Adapter?.Count ?? 0).Select(i => sp.Adapter.GetItem(i)?.ToString())));
        if (!v.Enabled) l.Add("disabled");
        if (v.Visibility == ViewStates.Invisible) l.Add("invisible");
        string sIndent = new string(' ', iDepth * 2);
        if (v is ListView lv)
        {
            Console.WriteLine(sIndent + (sName ?? "") + " ListView, " + lv.ChildCount + " rows");
            for (int i = 0; i < lv.ChildCount; i++)
                Console.WriteLine(sIndent + "  row " + i + ": " + string.Join(" | ", Views(lv.GetChildAt(i)).Where(Shown).Select(Text).Where(s => !string.IsNullOrEmpty(s))));
            return;
        }
        if (sName != null || l.Count > 0)
            Console.WriteLine(sIndent + (sName != null ? sName + " " : "") + v.GetType().Name + " " + string.Join(" ", l));
        if (v is ViewGroup g) foreach (View c in g.Children) PrintView(c, sName != null || l.Count > 0 ? iDepth + 1 : iDepth);
    }
}
