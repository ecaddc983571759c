// Stand-in of the device for the app: Android.Views, Android.Text and the views they need.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Stubs;
using Java.Lang;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public class View : Java.Lang.Object
	{
		internal ViewGroup parent;
		internal string name, onClick;

		public View(Context context) { Context = context; }
		protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Context Context { get; }
		public int Id { get; set; }
		public virtual ViewStates Visibility { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public event EventHandler Click;

		/// <summary>
		/// Always takes focus and returns true; Android returns false for a view that is not
		/// focusable.
		/// </summary>
		public bool RequestFocus() { Device.Focused = this; return true; }

		/// <summary>
		/// Always returns true, whereas Android returns true only when a click listener was called.
		/// </summary>
		public virtual bool PerformClick()
		{
			if (onClick != null)
				Device.Export(Context, onClick, this);
			Click?.Invoke(this, EventArgs.Empty);
			return true;
		}

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		/// <summary>
		/// Views without an id have Id 0 here, so looking up 0 can find one; Android gives such
		/// views NO_ID (-1) and returns null for that lookup.
		/// </summary>
		public View FindViewById(int id) => Views().FirstOrDefault(v => v.Id == id);

		internal virtual IEnumerable<View> Views() { yield return this; }
		internal string IdName => name ?? AppRes.Name(Id);
		internal virtual string Shown => null;
	}

	public class ViewGroup : View
	{
		internal readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public int ChildCount => children.Count;
		public View GetChildAt(int index) => children[index];
		public void AddView(View child) => AddView(child, -1);
		public void AddView(View child, int index)
		{
			// A child that already has a parent is moved here; Android throws
			// IllegalStateException in that case.
			child.parent?.RemoveView(child);
			child.parent = this;
			children.Insert(index < 0 ? children.Count : index, child);
		}
		public void RemoveView(View child) { children.Remove(child); child.parent = null; }
		public void RemoveAllViews() { foreach (var c in children.ToList()) RemoveView(c); }

		internal override IEnumerable<View> Views() => new[] { (View)this }.Concat(children.SelectMany(c => c.Views()));
	}

	public class KeyEvent : Java.Lang.Object { }

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;
		LayoutInflater(Context context) { this.context = context; }
		public static LayoutInflater From(Context context) => new LayoutInflater(context);
		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
		public View Inflate(int resource, ViewGroup root, bool attachToRoot) => AppRes.Inflate(context, resource, attachToRoot ? root : null);
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		IMenuItem SetVisible(bool visible);
	}

	public interface IMenu : IJavaObject
	{
		IMenuItem FindItem(int id);
	}

	internal sealed class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<MenuItem> items = new List<MenuItem>();
		public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
		internal IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var i = new MenuItem { ItemId = itemId, TitleFormatted = title };
			items.Add(i);
			return i;
		}
		internal void Clear() => items.Clear();
	}

	internal sealed class MenuItem : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }
		public bool IsVisible { get; set; } = true;
		public string TitleFormatted { get; set; }
		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
	}

	public class MenuInflater : Java.Lang.Object
	{
		readonly Context context;
		internal MenuInflater(Context context) { this.context = context; }
		public void Inflate(int menuRes, IMenu menu)
		{
			// Items inside submenus are added to the same flat menu, whereas Android builds a
			// SubMenu for them.
			foreach (var e in AppRes.Xml("menu", menuRes).Descendants().Where(e => e.Name.LocalName == "item"))
			{
				var i = (MenuItem)((Menu)menu).Add(0, AppRes.AttrId(e, "id"), 0, AppRes.Text(AppRes.Attr(e, "title")));
				i.IsVisible = AppRes.Attr(e, "visible") != "false";
			}
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction { ImeNull = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }
}

namespace Android.Text
{
	public interface ISpanned : ICharSequence { }

	public interface IInputFilter : IJavaObject
	{
		ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
	}

	public sealed class SpannableString : Java.Lang.Object, ISpanned
	{
		readonly string text;
		public SpannableString(string text) { this.text = text ?? ""; }
		public char CharAt(int index) => text[index];
		public override string ToString() => text;
	}

	public static class TextUtils
	{
		public static void GetChars(ICharSequence s, int start, int end, char[] dest, int destoff)
		{
			for (int i = start; i < end; i++)
				dest[destoff + i - start] = s.CharAt(i);
		}
	}
}
