// Stand-in of the device for the app: Android.Graphics on SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;
		public Color(int argb) { this.argb = argb; }
		/// <summary>
		/// Only hex digits are read here, with or without a leading '#', and six or fewer digits
		/// get an opaque alpha; Android's parseColor also accepts color names such as "red" and
		/// throws IllegalArgumentException for anything but "#RRGGBB", "#AARRGGBB" or a known name.
		/// </summary>
		public static Color ParseColor(string colorString)
		{
			var s = colorString.TrimStart('#');
			var v = Convert.ToUInt32(s, 16);
			return new Color((int)(s.Length <= 6 ? v | 0xFF000000 : v));
		}
		public static implicit operator int(Color c) => c.argb;
		public override string ToString() => "#" + ((uint)argb).ToString("X8");
	}

	public class RectF : Java.Lang.Object
	{
		/// <summary>
		/// The four edges are ignored and nothing is stored, unlike Android's RectF, which keeps
		/// them in its Left, Top, Right and Bottom fields.
		/// </summary>
		public RectF(float left, float top, float right, float bottom) { }
	}

	public class Matrix : Java.Lang.Object
	{
		internal SKMatrix m = SKMatrix.Identity;
		public bool PreRotate(float degrees) { m = m.PreConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
	}

	public class Bitmap : Java.Lang.Object
	{
		internal SKBitmap bm;
		internal Bitmap(SKBitmap bm) { this.bm = bm; }

		public enum CompressFormat { Jpeg = 0, Png = 1, Webp = 2 }

		public int Width => bm.Width;
		public int Height => bm.Height;
		public void Recycle() { bm?.Dispose(); bm = null; }

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			using var data = bm.Encode(format == CompressFormat.Png ? SKEncodedImageFormat.Png : format == CompressFormat.Webp ? SKEncodedImageFormat.Webp : SKEncodedImageFormat.Jpeg, quality);
			data.SaveTo(stream);
			return true;
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
			new Bitmap(src.bm.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default));

		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			var t = m?.m ?? SKMatrix.Identity;
			var r = t.MapRect(new SKRect(0, 0, width, height));
			var dst = new SKBitmap((int)Math.Round(r.Width), (int)Math.Round(r.Height));
			using var c = new SKCanvas(dst);
			c.Translate(-r.Left, -r.Top);
			c.Concat(t);
			c.DrawBitmap(source.bm, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height));
			return new Bitmap(dst);
		}

		public override string ToString() => $"bitmap {Width}x{Height}";
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds;
			public int OutWidth, OutHeight;
		}

		public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			if (!File.Exists(pathName))
				return null;
			using var s = File.OpenRead(pathName);
			return Decode(s, opts);
		}

		static Bitmap Decode(Stream stream, Options opts)
		{
			using var codec = SKCodec.Create(stream);
			if (codec == null)
				return null;
			if (opts != null)
			{
				opts.OutWidth = codec.Info.Width;
				opts.OutHeight = codec.Info.Height;
				if (opts.InJustDecodeBounds)
					return null;
			}
			return new Bitmap(SKBitmap.Decode(codec));
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		readonly string name;
		internal Drawable(string name) { this.name = name; }
		public override string ToString() => name;
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : base(bitmap.ToString()) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
	}
}
