// Stands in for Android.Widget (but RemoteViews*): text fields, buttons, images, switches, layouts, spinners
// and suggestion lists with their adapters, and Toast. Each holds its state; the device reads and sets it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string _Text;
        Toast(string text) { _Text = text; }
        /// <summary>
        /// The duration is ignored here; Android uses it to choose how long the toast stays on
        /// screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => HostState.Show("toast", _Text);
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        string _Text = "";
        ICharSequence _Formatted;
        public string Text
        {
            get => _Text;
            set { _Formatted = null; SetText(value ?? ""); }
        }
        public ICharSequence TextFormatted
        {
            get => _Formatted ?? new SpannableString(_Text);
            set { SetText(value?.ToString() ?? ""); _Formatted = value; }
        }
        void SetText(string value)
        {
            var before = _Text;
            _Text = value;
            TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(value), 0, before.Length, value.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
        }

        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public float TextSize { get; set; } = 14;
        public Color TextColor { get; private set; }
        public Color HintTextColor { get; private set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public ImeAction ImeOptions { get; set; } = ImeAction.Done;
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public IMovementMethod MovementMethod { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        public int MaxWidth { get; set; }
        public bool AllCaps { get; private set; }

        public void SetTextColor(Color color) => TextColor = color;
        public void SetHintTextColor(Color color) => HintTextColor = color;
        /// <summary>
        /// The unit is ignored, so the size is stored as given; Android converts it by the unit,
        /// e.g. sp or dp, into pixels.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        /// <summary>
        /// Only the maximum is set here; Android's setLines fixes both the minimum and the maximum
        /// line count.
        /// </summary>
        public void SetLines(int lines) => MaxLines = lines;
        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;
        public void SetWidth(int pixels) => Width = pixels;

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        IOnEditorActionListener _EditorListener;
        public void SetOnEditorActionListener(IOnEditorActionListener l) => _EditorListener = l;

        /// <summary>The keyboard's action key: the listener, then the EditorAction event; false when nobody took it.</summary>
        public bool OnEditorAction(ImeAction action)
        {
            if (_EditorListener != null) return _EditorListener.OnEditorAction(this, action, null);
            if (EditorAction == null) return false;
            var e = new EditorActionEventArgs(true, action, null);
            EditorAction(this, e);
            return e.Handled;
        }

        public interface IOnEditorActionListener { bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e); }

        public class EditorActionEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Background = new GradientDrawable(); }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Background = new GradientDrawable(); Clickable = true; }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        bool _Checked;
        public bool Checked
        {
            get => _Checked;
            set { if (_Checked == value) return; _Checked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }
        public Drawable ButtonDrawable { get; } = new Drawable();
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        /// <summary>
        /// A tap on an enabled button always returns true here even with no listener; Android
        /// returns what the base click returned, false without a listener, and toggles a disabled
        /// button too.
        /// </summary>
        public override bool PerformClick() { if (!Enabled) return false; Toggle(); base.PerformClick(); return true; }
        public virtual void Toggle() => Checked = !Checked;

        public class CheckedChangeEventArgs : EventArgs
        {
            public bool IsChecked { get; }
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Drawable ThumbDrawable { get; } = new Drawable();
        public Drawable TrackDrawable { get; } = new Drawable();
    }

    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        // A radio button is only checked by a tap; its group unchecks the others.
        public override void Toggle()
        {
            if (Checked) return;
            Checked = true;
            if (Parent is RadioGroup g) foreach (var r in g.Children.OfType<RadioButton>().Where(r => r != this)) r.Checked = false;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        /// <summary>What the view shows: a resource name, a url or a file path.</summary>
        public string Source { get; set; }
        public ColorFilter ColorFilter { get; private set; }
        public void SetImageResource(int resId) => Source = resId == 0 ? null : ResTable.Name(resId) ?? resId.ToString();
        public void SetImageDrawable(Drawable drawable) => Source = drawable?.Source;
        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public Drawable IndeterminateDrawable { get; } = new Drawable();
    }

    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public new class LayoutParams : MarginLayoutParams
        {
            public float Weight { get; set; }
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        /// <summary>
        /// An id of -1 finds no view, so nothing changes here; Android's check(-1) clears the
        /// group's selection.
        /// </summary>
        public void Check(int id) => (FindViewById(id) as RadioButton)?.Toggle();
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public int ScrollY { get; private set; }
        /// <summary>
        /// Only y is kept and it is not clamped to the content height; Android clamps the scroll to
        /// the child's size.
        /// </summary>
        public void ScrollTo(int x, int y) => ScrollY = y;
        public void SmoothScrollTo(int x, int y) => ScrollY = y;
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }
    public interface IFilterable { Filter Filter { get; } }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        // The views that show the adapter read it afresh each time.
        public void NotifyDataSetChanged() { }
        public void NotifyDataSetInvalidated() { }
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly Context _Context;
        readonly int _Resource;
        readonly List<object> _Objects;
        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            _Context = context;
            _Resource = textViewResourceId;
            _Objects = objects.Cast<object>().ToList();
        }

        public override int Count => _Objects.Count;
        public override Java.Lang.Object GetItem(int position) => _Objects[position]?.ToString();
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(_Context).Inflate(_Resource, parent, false);
            // A layout that is not itself a TextView falls back to its first TextView here;
            // Android's ArrayAdapter throws when the resource is not a TextView.
            var text = view as TextView ?? ViewTree.All(view).OfType<TextView>().First();
            text.Text = _Objects[position]?.ToString();
            return view;
        }
    }

    // Suggestions filtered by the adapter's Filter; PerformFiltering runs off the UI thread, PublishResults on it.
    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);

        public void InvokeFilter(string constraint)
        {
            var text = constraint == null ? null : new Java.Lang.String(constraint);
            // Filtering runs at once on the caller's thread here; Android's filter queues it on a
            // worker thread and returns at once.
            var results = PerformFiltering(text);
            if (UiThread.Thread != null) UiThread.Post(() => PublishResults(text, results)); else PublishResults(text, results);
        }

        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
            public object Values { get; set; }
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }

        public class ItemClickEventArgs : EventArgs
        {
            public int Position { get; }
            public long Id { get; }
            public View View { get; }
            public ItemClickEventArgs(View view, int position, long id) { View = view; Position = position; Id = id; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public int Position { get; }
            public long Id { get; }
            public View View { get; }
            public ItemSelectedEventArgs(View view, int position, long id) { View = view; Position = position; Id = id; }
        }
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }
        ISpinnerAdapter _Adapter;
        int _Fired = -1;
        public ISpinnerAdapter Adapter
        {
            get => _Adapter;
            set { _Adapter = value; SelectedItemPosition = value?.Count > 0 ? 0 : -1; Layout(); }
        }
        public int SelectedItemPosition { get; private set; } = -1;
        /// <summary>The items' texts, for the device.</summary>
        public List<string> Items => Enumerable.Range(0, _Adapter?.Count ?? 0).Select(i => _Adapter.GetItem(i)?.ToString()).ToList();
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void SetSelection(int position) { SelectedItemPosition = position; Layout(); }

        // As on a phone, the selection is reported when the spinner is laid out, once per change.
        void Layout()
        {
            if (UiThread.Thread != null) UiThread.Post(Report); else Report();
        }

        internal void Report()
        {
            if (SelectedItemPosition == _Fired || _Adapter == null) return;
            _Fired = SelectedItemPosition;
            if (SelectedItemPosition >= 0 && SelectedItemPosition < _Adapter.Count)
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, SelectedItemPosition, _Adapter.GetItemId(SelectedItemPosition)));
        }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context)
        {
            // Below the threshold the filter still runs here, with a null constraint; Android
            // dismisses the suggestion list instead of filtering.
            AfterTextChanged += (s, e) => { if (!_Completing) _Filter?.InvokeFilter(Text.Length >= Threshold ? Text : null); };
        }

        IListAdapter _Adapter;
        Filter _Filter;
        bool _Completing;
        public IListAdapter Adapter { get => _Adapter; set { _Adapter = value; _Filter = (value as IFilterable)?.Filter; } }
        public int Threshold { get; set; } = 2;
        /// <summary>The suggestions shown under the field, for the device: none below the threshold, as the list closes.</summary>
        public List<View> Suggestions => Enumerable.Range(0, (Text?.Length ?? 0) >= Threshold ? _Adapter?.Count ?? 0 : 0).Select(i => _Adapter.GetView(i, null, null)).ToList();
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        /// <summary>A tap on suggestion n: its text goes into the field, then ItemClick.</summary>
        public void PerformCompletion(int position)
        {
            _Completing = true;
            try { Text = _Adapter.GetItem(position)?.ToString(); } finally { _Completing = false; }
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, position, _Adapter.GetItemId(position)));
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
        public TextChangedEventArgs(ICharSequence text, int start, int before, int after) { Text = text.ToString(); Start = start; BeforeCount = before; AfterCount = after; }
    }

    public class AfterTextChangedEventArgs : EventArgs { }
}
