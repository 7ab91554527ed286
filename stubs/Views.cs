// Stand-in for Android.Views and Android.Animation of Xamarin.Android: a view tree with real state and plain
// geometry, layout and menu inflation from the app's Resources/, menus, and animators that apply their end
// values on the UI thread's queue and call their listeners.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, CenterVertical = 16, Center = 17 }

    public class View : Java.Lang.Object
    {
        /// <summary>Width given to views that no parent sizes: a phone screen's width in pixels.</summary>
        public const int ScreenWidth = 480;
        /// <summary>Height of a view whose layout asks for its content's height.</summary>
        public const int DefaultHeight = 96;

        readonly Dictionary<int, Java.Lang.Object> m_oTags = new Dictionary<int, Java.Lang.Object>();
        Android.App.Activity m_oActivity;
        ViewPropertyAnimator m_oAnimator;
        IOnTouchListener m_oTouchListener;

        public View(Context oContext) { Context = oContext; }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context.Resources;
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public Color? BackgroundColor { get; private set; }
        public float TranslationX { get; set; }
        public float Alpha { get; set; } = 1;
        public bool IsFocused { get; private set; }
        /// <summary>The android:onClick method name from the layout.</summary>
        public string OnClickMethod { get; set; }
        /// <summary>Set by RegisterForContextMenu: a long press opens this activity's context menu.</summary>
        public Android.App.Activity ContextMenuActivity { get; internal set; }

        /// <summary>Non-null once the view is in an activity's window, as on Android.</summary>
        public Android.OS.Handler Handler => Window != null ? new Android.OS.Handler() : null;
        public Android.OS.IBinder WindowToken => Window != null ? new WindowTokenBinder() : null;
        public Android.App.Activity Window => m_oActivity ?? Parent?.Window;
        class WindowTokenBinder : Java.Lang.Object, Android.OS.IBinder { }

        internal void AttachTo(Android.App.Activity oActivity) { m_oActivity = oActivity; }

        public int Left { get; internal set; }
        public int Top { get; internal set; }
        public virtual int Width => LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : (Parent?.Width ?? ScreenWidth);
        public virtual int Height => LayoutParameters != null && LayoutParameters.Height >= 0 ? LayoutParameters.Height : DefaultHeight;

        public void GetHitRect(Rect r) { r.Set(Left, Top, Left + Width, Top + Height); }
        public void GetLocationOnScreen(int[] ai)
        {
            int iX = Left + (int)TranslationX, iY = Top;
            if (Parent != null) { var aiParent = new int[2]; Parent.GetLocationOnScreen(aiParent); iX += aiParent[0]; iY += aiParent[1]; }
            ai[0] = iX; ai[1] = iY;
        }

        public void SetTag(int iKey, Java.Lang.Object o) { m_oTags[iKey] = o; }
        public Java.Lang.Object GetTag(int iKey) { return m_oTags.TryGetValue(iKey, out var o) ? o : null; }
        public void SetBackgroundColor(Color c) { BackgroundColor = c; }
        public int PaddingLeft { get; private set; }
        public void SetPadding(int l, int t, int r, int b) { PaddingLeft = l; }
        public bool RequestFocus() { IsFocused = true; return true; }
        /// <summary>Asks for a redraw: the host draws the whole screen after each command, so there is nothing to mark.</summary>
        public void Invalidate() { }

        public virtual View FindViewById(int iId) { return Id == iId ? this : null; }
        public T FindViewById<T>(int iId) where T : View { return (T)FindViewById(iId); }

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;

        public void SetOnTouchListener(IOnTouchListener l) { m_oTouchListener = l; }

        /// <summary>A tap: the Click handlers, else the layout's android:onClick method of the activity.</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled) return false;
            if (Click != null) { Click(this, EventArgs.Empty); return true; }
            if (OnClickMethod != null && Window != null)
            {
                MethodInfo m = Window.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .FirstOrDefault(mi => mi.Name == OnClickMethod || mi.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == OnClickMethod);
                if (m == null) throw new InvalidOperationException("Could not find method " + OnClickMethod + " in " + Window.GetType().Name);
                m.Invoke(Window, new object[] { this });
                return true;
            }
            return false;
        }

        public bool HasClickHandler => Click != null || OnClickMethod != null;
        public bool HasTouchHandler => Touch != null || m_oTouchListener != null;

        /// <summary>Delivers a touch: the touch listener or Touch handlers first, then the view's own handling.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (m_oTouchListener != null && Enabled && m_oTouchListener.OnTouch(this, e)) return true;
            if (Touch != null && Enabled)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up && (Clickable || HasClickHandler)) return PerformClick();
            return false;
        }

        public ViewPropertyAnimator Animate() { return m_oAnimator ??= new ViewPropertyAnimator(this); }

        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool bHandled, MotionEvent e) { Handled = bHandled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> m_oChildren = new List<View>();
        public ViewGroup(Context oContext) : base(oContext) { }

        public int ChildCount => m_oChildren.Count;
        public View GetChildAt(int i) { return i >= 0 && i < m_oChildren.Count ? m_oChildren[i] : null; }
        public IEnumerable<View> Children => m_oChildren;
        public bool DisallowIntercept { get; private set; }
        public void RequestDisallowInterceptTouchEvent(bool b) { DisallowIntercept = b; }

        public virtual void AddView(View v) { m_oChildren.Add(v); v.Parent = this; }
        public void AddView(View v, LayoutParams lp) { v.LayoutParameters = lp; AddView(v); }
        public virtual void RemoveAllViews() { foreach (View v in m_oChildren) v.Parent = null; m_oChildren.Clear(); }

        public override View FindViewById(int iId)
        {
            if (Id == iId) return this;
            foreach (View v in m_oChildren) { View f = v.FindViewById(iId); if (f != null) return f; }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int iWidth, int iHeight) { Width = iWidth; Height = iHeight; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View m_oView;
        float? m_fTranslationX, m_fAlpha;
        Animator.IAnimatorListener m_oListener;
        bool m_bPosted;
        internal ViewPropertyAnimator(View v) { m_oView = v; }

        public ViewPropertyAnimator TranslationX(float f) { m_fTranslationX = f; return Post(); }
        public ViewPropertyAnimator Alpha(float f) { m_fAlpha = f; return Post(); }
        public ViewPropertyAnimator SetDuration(long l) { return Post(); }
        public ViewPropertyAnimator SetListener(Animator.IAnimatorListener l) { m_oListener = l; return Post(); }

        /// <summary>The chain is built in one go; its end values apply on the next turn of the UI queue.</summary>
        ViewPropertyAnimator Post()
        {
            if (m_bPosted) return this;
            m_bPosted = true;
            UiThread.Post(() =>
            {
                m_bPosted = false;
                Animator.IAnimatorListener l = m_oListener;
                var oAnimator = new ValueAnimator();
                l?.OnAnimationStart(oAnimator);
                if (m_fTranslationX.HasValue) m_oView.TranslationX = m_fTranslationX.Value;
                if (m_fAlpha.HasValue) m_oView.Alpha = m_fAlpha.Value;
                m_fTranslationX = null; m_fAlpha = null;
                l?.OnAnimationEnd(oAnimator);
            });
            return this;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace s_nsAndroid = "http://schemas.android.com/apk/res/android";
        readonly Context m_oContext;
        public LayoutInflater(Context oContext) { m_oContext = oContext; }

        public View Inflate(int iResource, ViewGroup oRoot, bool bAttachToRoot)
        {
            string sFile = Path.Combine(AppData.PackageDir, "Resources", "layout", ResourceTable.Name(iResource, "Layout") + ".xml");
            View v = Build(XDocument.Load(sFile).Root);
            if (oRoot != null && bAttachToRoot) oRoot.AddView(v);
            return v;
        }

        View Build(XElement x)
        {
            string sName = x.Name.LocalName;
            Type t = typeof(View).Assembly.GetType("Android.Widget." + sName) ?? typeof(View).Assembly.GetType("Android.Views." + sName)
                ?? throw new InvalidOperationException("Binary XML: Error inflating class " + sName);
            var v = (View)Activator.CreateInstance(t, m_oContext);
            foreach (XAttribute a in x.Attributes().Where(a => a.Name.Namespace == s_nsAndroid))
                Apply(v, a.Name.LocalName, a.Value);
            if (v is ViewGroup g)
                foreach (XElement xChild in x.Elements()) g.AddView(Build(xChild));
            return v;
        }

        static int ParseId(string s)
        {
            if (s.StartsWith("@android:id/")) return (int)typeof(Android.Resource.Id).GetField(char.ToUpperInvariant(s[12]) + s.Substring(13)).GetValue(null);
            return ResourceTable.Id(s.Substring(s.IndexOf('/') + 1), "Id");
        }

        static void Apply(View v, string sAttr, string sValue)
        {
            string s = ResourceTable.Resolve(sValue);
            switch (sAttr)
            {
                case "id": v.Id = ParseId(sValue); break;
                case "text": if (v is Android.Widget.TextView tv) tv.Text = s; break;
                case "hint": if (v is Android.Widget.TextView tvh) tvh.Hint = s; break;
                case "onClick": v.OnClickMethod = s; v.Clickable = true; break;
                case "clickable": v.Clickable = bool.Parse(s); break;
                case "tag": v.Tag = s; break;
                case "enabled": v.Enabled = bool.Parse(s); break;
                case "checked": if (v is Android.Widget.CheckBox cb) cb.Checked = bool.Parse(s); break;
                case "visibility": v.Visibility = s == "gone" ? ViewStates.Gone : s == "invisible" ? ViewStates.Invisible : ViewStates.Visible; break;
                case "orientation": if (v is Android.Widget.LinearLayout ll) ll.Orientation = s == "horizontal" ? Android.Widget.Orientation.Horizontal : Android.Widget.Orientation.Vertical; break;
                case "textSize": if (v is Android.Widget.TextView tvs) tvs.TextSize = float.Parse(new string(s.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), System.Globalization.CultureInfo.InvariantCulture); break;
                case "inputType": if (v is Android.Widget.TextView tvp) tvp.IsPassword = s.Contains("Password"); break;
                case "src": if (v is Android.Widget.ImageView iv) iv.SetImageDrawable(ResourceTable.Drawable(s.Substring(s.IndexOf('/') + 1))); break;
                case "background":
                    if (s.StartsWith("@drawable/")) v.Background = ResourceTable.Drawable(s.Substring(10));
                    else if (s.StartsWith("#")) v.SetBackgroundColor(ResourceTable.ParseColor(s));
                    break;
            }
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        static readonly XNamespace s_nsAndroid = "http://schemas.android.com/apk/res/android";
        readonly Context m_oContext;
        public MenuInflater(Context oContext) { m_oContext = oContext; }

        public void Inflate(int iMenuRes, IMenu oMenu)
        {
            string sFile = Path.Combine(AppData.PackageDir, "Resources", "menu", ResourceTable.Name(iMenuRes, "Menu") + ".xml");
            foreach (XElement x in XDocument.Load(sFile).Root.Descendants().Where(e => e.Name.LocalName == "item"))
            {
                string Attr(string s) => ResourceTable.Resolve(x.Attribute(s_nsAndroid + s)?.Value);
                ((Menu)oMenu).Add(new MenuItem
                {
                    ItemId = ResourceTable.Id(Attr("id").Substring(Attr("id").IndexOf('/') + 1), "Id"),
                    Title = Attr("title"),
                    IsCheckable = Attr("checkable") == "true",
                    IsChecked = Attr("checked") == "true",
                    IsVisible = Attr("visible") != "false",
                });
            }
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        bool IsCheckable { get; }
        bool IsChecked { get; }
        bool IsVisible { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        IMenuItem SetChecked(bool b);
        IMenuItem SetVisible(bool b);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int iId);
        IReadOnlyList<IMenuItem> Items { get; }
    }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(string s);
    }

    public interface IContextMenuContextMenuInfo { }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public bool IsCheckable { get; set; }
        public bool IsChecked { get; set; }
        public bool IsVisible { get; set; } = true;
        public IContextMenuContextMenuInfo MenuInfo { get; set; }
        public IMenuItem SetChecked(bool b) { IsChecked = b; return this; }
        public IMenuItem SetVisible(bool b) { IsVisible = b; return this; }
    }

    /// <summary>An options or context menu with its items in inflation order.</summary>
    public class Menu : Java.Lang.Object, IContextMenu
    {
        readonly List<IMenuItem> m_oItems = new List<IMenuItem>();
        readonly IContextMenuContextMenuInfo m_oInfo;
        public Menu(Context oContext, IContextMenuContextMenuInfo oInfo = null) { m_oInfo = oInfo; }
        public string HeaderTitle { get; private set; }
        public IReadOnlyList<IMenuItem> Items => m_oItems;
        internal void Add(MenuItem i) { i.MenuInfo = m_oInfo; m_oItems.Add(i); }
        public IMenuItem FindItem(int iId) { return m_oItems.FirstOrDefault(i => i.ItemId == iId); }
        public IContextMenu SetHeaderTitle(string s) { HeaderTitle = s; return this; }
    }
}

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener
        {
            void OnAnimationStart(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationCancel(Animator animation);
            void OnAnimationRepeat(Animator animation);
        }
    }

    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationStart(Animator animation) { }
        public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationCancel(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { }
    }

    /// <summary>Runs to its last value in one frame, posted to the UI queue when started.</summary>
    public class ValueAnimator : Animator
    {
        int[] m_aiValues = new int[0];
        readonly List<IAnimatorListener> m_oListeners = new List<IAnimatorListener>();
        readonly List<IAnimatorUpdateListener> m_oUpdateListeners = new List<IAnimatorUpdateListener>();

        public static ValueAnimator OfInt(params int[] ai) { return new ValueAnimator { m_aiValues = ai }; }
        public Java.Lang.Object AnimatedValue { get; private set; }
        public ValueAnimator SetDuration(long l) { return this; }
        public void AddListener(IAnimatorListener l) { m_oListeners.Add(l); }
        public void AddUpdateListener(IAnimatorUpdateListener l) { m_oUpdateListeners.Add(l); }

        public void Start()
        {
            UiThread.Post(() =>
            {
                foreach (IAnimatorListener l in m_oListeners) l.OnAnimationStart(this);
                AnimatedValue = Java.Lang.Object.Wrap(m_aiValues[m_aiValues.Length - 1]);
                foreach (IAnimatorUpdateListener l in m_oUpdateListeners) l.OnAnimationUpdate(this);
                foreach (IAnimatorListener l in m_oListeners) l.OnAnimationEnd(this);
            });
        }

        public interface IAnimatorUpdateListener { void OnAnimationUpdate(ValueAnimator animation); }
    }
}

namespace Android
{
    /// <summary>Android's own resource ids, with the platform's values.</summary>
    public static class Resource
    {
        public static class Id { public const int Home = 0x0102002c; public const int List = 0x0102000a; }
        public static class Layout { public const int SimpleSpinnerItem = 0x01090008; public const int SimpleSpinnerDropDownItem = 0x01090009; }
        public static class Integer { public const int ConfigShortAnimTime = 0x010e0000; }
    }
}
