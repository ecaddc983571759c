// Stand-in of the device for the app: Android.Widget views, adapters and toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Stubs;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public class TextView : View
	{
		string text = "";
		IInputFilter[] filters = new IInputFilter[0];
		IOnEditorActionListener editorListener;

		public TextView(Context context) : base(context) { }

		public string Hint { get; set; }
		internal bool password;

		public interface IOnEditorActionListener : IJavaObject { bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e); }

		public string Text
		{
			get => text;
			set
			{
				var s = value ?? "";
				foreach (var f in filters)
					s = f.FilterFormatted(new Java.Lang.String(s), 0, s.Length, new SpannableString(""), 0, 0)?.ToString() ?? s;
				text = s;
			}
		}

		public void SetText(string value) => Text = value;
		public void SetText(int resid) => Text = Context.GetString(resid);
		/// <summary>
		/// Ignored here; Android changes the text color.
		/// </summary>
		public void SetTextColor(Color color) { }
		public void SetFilters(IInputFilter[] value) => filters = value ?? new IInputFilter[0];
		public void SetOnEditorActionListener(IOnEditorActionListener l) => editorListener = l;

		/// <summary>
		/// Only the listener is called; when no listener handles the action, Android's TextView
		/// falls back to its default action, such as moving focus on Next.
		/// </summary>
		public void OnEditorAction(ImeAction actionCode) => editorListener?.OnEditorAction(this, actionCode, null);

		internal override string Shown => password && text.Length > 0 ? new string('*', text.Length) : text.Length == 0 && Hint != null ? "(" + Hint + ")" : text;
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public Drawable Drawable { get; private set; }
		public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
		public void SetImageResource(int resId) => Drawable = Context.Resources.GetDrawable(resId);
		public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(Context.Resources, bm);
		internal override string Shown => Drawable?.ToString();
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public int Progress { get; set; }
		/// <summary>
		/// Progress is not clamped here, unlike Android, which keeps it between 0 and Max.
		/// </summary>
		public int Max { get; set; } = 100;
		public bool Indeterminate { get; set; }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
	}

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter { }

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		internal event Action Changed;
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
		public virtual void NotifyDataSetChanged() => Changed?.Invoke();
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(this[position]);
	}

	public abstract class AdapterView : ViewGroup
	{
		internal int selected = -1, notified = -1;
		protected AdapterView(Context context) : base(context) { }
		internal abstract IAdapter RawAdapter { get; }
		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public int Count => RawAdapter?.Count ?? 0;
		public Java.Lang.Object SelectedItem => selected >= 0 && selected < Count ? RawAdapter.GetItem(selected) : null;
		public virtual void SetSelection(int position)
		{
			selected = position;
			Device.Post(Notify);
		}

		internal void Notify()
		{
			if (selected == notified)
				return;
			notified = selected;
			if (selected >= 0)
				ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, Row(selected), selected, RawAdapter.GetItemId(selected)));
		}

		internal View Row(int position) => RawAdapter.GetView(position, null, this);

		public bool PerformItemClick(View view, int position, long id)
		{
			ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
			return ItemClick != null;
		}

		internal IEnumerable<View> Rows() => Enumerable.Range(0, Count).Select(Row).ToList();

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		T adapter;
		protected AdapterView(Context context) : base(context) { }
		internal override IAdapter RawAdapter => adapter;
		public virtual T Adapter
		{
			get => adapter;
			set
			{
				adapter = value;
				if (value is BaseAdapter b)
					b.Changed += DataChanged;
				DataChanged();
			}
		}

		internal virtual void DataChanged() { }
	}

	public class ListView : AdapterView<IListAdapter>
	{
		public ListView(Context context) : base(context) { }
	}

	public class Spinner : AdapterView<ISpinnerAdapter>
	{
		public Spinner(Context context) : base(context) { }

		internal override void DataChanged()
		{
			if (Count == 0)
				SetSelection(-1);
			else if (selected < 0 || selected >= Count)
				SetSelection(0);
		}

		internal override string Shown => selected >= 0 && selected < Count ? Device.TextOf(Row(selected)) : "";
	}

	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast : Java.Lang.Object
	{
		readonly string text;
		Toast(string text) { this.text = text; }
		/// <summary>
		/// The duration is ignored, and Show only prints the text at once instead of showing it on
		/// screen for a while.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
		public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));
		public void Show() => Device.Print("toast: " + text);
	}
}
