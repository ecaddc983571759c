/*
 * Holds a view pager's pages as fragments and titles in two parallel lists. Callers register each
 * page once through AddFrag, and the pager then reads the page and its title by the same position.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Dicom.BELLAVANReceiveSmart.Droid {
	[Preserve(AllMembers = true)]
	public class ViewPagerAdapter : FragmentPagerAdapter {
		/// <summary>
		/// Index i here pairs with index i of fragmentTitleList, so both lists must stay equal in
		/// length and order.
		/// </summary>
		List<BaseFragment> fragmentList;
		List<string> fragmentTitleList = new List<string>();

		public ViewPagerAdapter(FragmentManager manager) : base(manager) {
			this.fragmentList = new List<BaseFragment>();
			this.fragmentTitleList = new List<string>();
		}

		/// <summary>
		/// Returns the instance added through AddFrag at that position; positions follow insertion
		/// order.
		/// </summary>
		public override Fragment GetItem(int position) {
			return this.fragmentList[position];
		}

		public override int Count {
			get {
				return this.fragmentList.Count;
			}
		}

		public void AddFrag(BaseFragment fragment, string title) {
			this.fragmentList.Add(fragment);
			this.fragmentTitleList.Add(title);
		}

		/// <summary>
		/// Wraps the stored title as a Java string, the type Android expects.
		/// </summary>
		public override ICharSequence GetPageTitleFormatted(int position) {
			return new Java.Lang.String(this.fragmentTitleList[position]);
		}
	}
}
