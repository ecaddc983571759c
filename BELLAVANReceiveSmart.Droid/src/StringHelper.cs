/*
 * Extension methods over one table keyed by PieceState codes, used to label, colour and illustrate
 * a piece's state; a null code is handled like an unknown one.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	/// <summary>
	/// Display name, colour and image of a piece state; an unknown state shows its code with the
	/// not-scanned colour and image.
	/// </summary>
	public static class StringHelper
	{
		static readonly Dictionary<string, (string Name, int Color, int Image)> states = new Dictionary<string, (string, int, int)>
		{
			{ PieceState.NOT_ARRIVED, ("NOT SCANNED", Resource.Color.status_not_scanned, Resource.Drawable.status_not_scanned) },
			{ PieceState.DELIVERED, ("RECEIVED", Resource.Color.status_received, Resource.Drawable.status_received) },
			{ PieceState.DAMAGED_DELIVERED, ("DAMAGED", Resource.Color.status_damaged, Resource.Drawable.status_damaged) },
			{ PieceState.LATE_DELIVERED, ("LABEL ERROR", Resource.Color.status_label_error, Resource.Drawable.status_label_error) },
			{ PieceState.MISSING, ("MISSING", Resource.Color.status_missing, Resource.Drawable.status_missing) },
			{ PieceState.OTHER, ("UNLABELED PIECE", Resource.Color.status_no_label, Resource.Drawable.status_no_label) },
			{ PieceState.DIRECT_CLOSE_WITH_IMAGE, ("MISDIRECTED", Resource.Color.status_misdirected, Resource.Drawable.status_misdirected) },
		};

		public static string GetStatusName(this string status)
		{
			// A code missing from the table, say "X", comes back as "X"; null comes back as null.
			return status != null && states.TryGetValue(status, out var state) ? state.Name : status;
		}

		public static Color GetStatusColor(this string status, Context context)
		{
			return context.Resources.GetColor(Find(status).Color);
		}

		public static Drawable GetStatusImage(this string status, Context context)
		{
			return context.Resources.GetDrawable(Find(status).Image);
		}

		static (string Name, int Color, int Image) Find(string status)
		{
			// The fallback indexes NOT_ARRIVED, so that key must stay in the table or every miss
			// would throw.
			return status != null && states.TryGetValue(status, out var state) ? state : states[PieceState.NOT_ARRIVED];
		}
	}
}
