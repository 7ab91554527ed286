// Stand-in for Android.Widget of Xamarin.Android: widgets that hold their real state (text, checked, image,
// progress, selection, adapters), and a ListView that asks its adapter for its rows and stacks them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class TextView : View
    {
        float m_fTextSizePx;
        public TextView(Context oContext) : base(oContext) { m_fTextSizePx = 14 * ScaledDensity; }

        float ScaledDensity => Context.Resources.DisplayMetrics.ScaledDensity;
        public string Text { get; set; } = "";
        public string Hint { get; set; }
        public string Error { get; private set; }
        public bool IsPassword { get; set; }
        public GravityFlags Gravity { get; set; }
        /// <summary>Set in sp, read back in pixels, as on Android.</summary>
        public float TextSize { get => m_fTextSizePx; set => m_fTextSizePx = value * ScaledDensity; }

        public void SetText(string s, BufferType eType) { Text = s ?? ""; }
        /// <summary>
        /// The icon argument is dropped in this stub; Android's setError(CharSequence, Drawable)
        /// shows that icon beside the error.
        /// </summary>
        public void SetError(string s, Android.Graphics.Drawables.Drawable oIcon) { Error = s; }

        public event EventHandler<EditorActionEventArgs> EditorAction;
        /// <summary>The keyboard's action key: the EditorAction handlers; true when one handled it.</summary>
        public bool OnEditorAction(Android.Views.InputMethods.ImeAction eAction)
        {
            var args = new EditorActionEventArgs(eAction);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        public enum BufferType { Normal = 0 }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(Android.Views.InputMethods.ImeAction eAction) { ActionId = eAction; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public bool Handled { get; set; }
        }
    }

    public class EditText : TextView { public EditText(Context c) : base(c) { Clickable = true; } }
    public class Button : TextView { public Button(Context c) : base(c) { Clickable = true; } }

    public class CheckBox : Button
    {
        public CheckBox(Context c) : base(c) { }
        public bool Checked { get; set; }
        public override bool PerformClick()
        {
            if (!Enabled) return false;
            Checked = !Checked;
            base.PerformClick();
            return true;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context c) : base(c) { }
        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }
        public Bitmap Bitmap => (Drawable as Android.Graphics.Drawables.BitmapDrawable)?.Bitmap;
        public ScaleType ScaleKind { get; private set; }
        public void SetImageBitmap(Bitmap b) { Drawable = b == null ? null : new Android.Graphics.Drawables.BitmapDrawable(b); }
        public void SetImageDrawable(Android.Graphics.Drawables.Drawable d) { Drawable = d; }
        public void SetScaleType(ScaleType e) { ScaleKind = e; }
        public enum ScaleType { FitCenter = 3 }
    }

    public class ProgressBar : View
    {
        int m_iProgress;
        public ProgressBar(Context c) : base(c) { }
        /// <summary>
        /// Lowering Max here leaves a larger Progress unchanged; Android's setMax pulls the current
        /// progress down to the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;
        public int Progress { get => m_iProgress; set => m_iProgress = Math.Max(0, Math.Min(Max, value)); }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context c) : base(c) { }
        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int iWidth, int iHeight) : base(iWidth, iHeight) { }
            public float Weight { get; set; }
        }
    }

    public class ScrollView : ViewGroup
    {
        public ScrollView(Context c) : base(c) { }
        public int ScrollY { get; private set; }
        /// <summary>
        /// This stub stores any y and ignores x; Android's ScrollView.scrollTo clamps the position
        /// to the range its content allows.
        /// </summary>
        public void ScrollTo(int x, int y) { ScrollY = y; }
    }

    /// <summary>Shows one text at a time; SetText switches to the new text.</summary>
    public class TextSwitcher : ViewGroup
    {
        public TextSwitcher(Context c) : base(c) { }
        public string Text { get; private set; } = "";
        public void SetText(string s) { Text = s ?? ""; }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        readonly List<Action> m_oObservers = new List<Action>();
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        internal void RegisterObserver(Action a) { m_oObservers.Add(a); }
        internal void UnregisterObserver(Action a) { m_oObservers.Remove(a); }
        public void NotifyDataSetChanged() { foreach (Action a in m_oObservers.ToList()) a(); }
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly Context m_oContext;
        protected readonly List<Java.Lang.Object> m_oItems;
        /// <summary>
        /// The layout resource is ignored and the items are copied into a new list, whereas
        /// Android's ArrayAdapter inflates that resource for each row and, given a List, keeps
        /// working on that same list.
        /// </summary>
        public ArrayAdapter(Context oContext, int iResource, IEnumerable<Java.Lang.Object> oItems) { m_oContext = oContext; m_oItems = oItems.ToList(); }
        /// <summary>
        /// Empty in this stub: the drop-down layout Android uses for a spinner's open list is not
        /// kept.
        /// </summary>
        public void SetDropDownViewResource(int iResource) { }
        public override int Count => m_oItems.Count;
        public override Java.Lang.Object GetItem(int position) { return m_oItems[position]; }
        public override long GetItemId(int position) { return position; }
        public int GetPosition(Java.Lang.Object o) { return m_oItems.FindIndex(x => Equals(x, o)); }
        /// <summary>Android's simple_spinner_item: one TextView with the item's text.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent) { return new TextView(m_oContext) { Text = m_oItems[position]?.ToString() }; }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context oContext, int iResource, IList<T> oItems) : base(oContext, iResource, oItems.Select(t => Java.Lang.Object.Wrap(t))) { }
        public ArrayAdapter(Context oContext, int iResource, T[] aItems) : this(oContext, iResource, (IList<T>)aItems) { }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context c) : base(c) { }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(View targetView, int position, long id) { TargetView = targetView; Position = position; Id = id; }
            public View TargetView { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class Spinner : AdapterView
    {
        BaseAdapter m_oAdapter;
        public Spinner(Context c) : base(c) { }
        public BaseAdapter Adapter { get => m_oAdapter; set { m_oAdapter = value; SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1; } }
        public int SelectedItemPosition { get; private set; } = -1;
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 && m_oAdapter != null && SelectedItemPosition < m_oAdapter.Count ? m_oAdapter.GetItem(SelectedItemPosition) : null;
        public void SetSelection(int i) { if (m_oAdapter != null && i >= 0 && i < m_oAdapter.Count) SelectedItemPosition = i; }
    }

    /// <summary>Rows come from the adapter, stacked top to bottom at full width, so touches find them by position.</summary>
    public class ListView : AdapterView
    {
        BaseAdapter m_oAdapter;
        public ListView(Context c) : base(c) { }

        public BaseAdapter Adapter
        {
            get => m_oAdapter;
            set
            {
                m_oAdapter?.UnregisterObserver(Populate);
                m_oAdapter = value;
                m_oAdapter?.RegisterObserver(Populate);
                Populate();
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>
        /// Builds a view for every item at once, without reusing convertView, whereas Android's
        /// ListView creates only the rows that fit on screen and recycles them while scrolling.
        /// </summary>
        void Populate()
        {
            RemoveAllViews();
            if (m_oAdapter == null) return;
            int iTop = 0;
            for (int i = 0; i < m_oAdapter.Count; i++)
            {
                View v = m_oAdapter.GetView(i, null, this);
                if (v.LayoutParameters == null) v.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent); // as AbsListView gives its rows
                AddView(v);
                v.Left = 0;
                v.Top = iTop;
                iTop += v.Height;
            }
        }

        public int GetPositionForView(View v)
        {
            for (View p = v; p != null; p = p.Parent)
                if (p.Parent == this) return Children.ToList().IndexOf(p);
            return -1;
        }

        public bool PerformItemClick(View v, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, v, position, id));
            return true;
        }

        MotionEvent m_oDown;
        /// <summary>A press and release on one row with no cancel in between is a tap on that row.</summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down: m_oDown = e; return true;
                case MotionEventActions.Cancel: m_oDown = null; return true;
                case MotionEventActions.Up:
                    if (m_oDown == null) return false;
                    int iPosition = RowAt(m_oDown.GetY());
                    m_oDown = null;
                    if (iPosition >= 0 && iPosition == RowAt(e.GetY()) && Enabled)
                        PerformItemClick(GetChildAt(iPosition), iPosition, m_oAdapter.GetItemId(iPosition));
                    return true;
            }
            return true;
        }

        int RowAt(float fY)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                View v = GetChildAt(i);
                if (fY >= v.Top && fY < v.Top + v.Height) return i;
            }
            return -1;
        }
    }
}
