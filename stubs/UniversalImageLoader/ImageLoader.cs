// Stand-in of Universal Image Loader: the loader, decoding file:// pictures off the UI thread and answering on it.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using UniversalImageLoader.Core.Assist;
using UniversalImageLoader.Core.Listener;

namespace UniversalImageLoader.Core
{
	public class ImageLoaderConfiguration : Java.Lang.Object
	{
		public static ImageLoaderConfiguration CreateDefault(Context context) => new();
	}

	public class ImageLoader : Java.Lang.Object
	{
		static ImageLoader instance;
		ImageLoaderConfiguration configuration;

		public static ImageLoader Instance => instance ??= new ImageLoader();

		public void Init(ImageLoaderConfiguration configuration) => this.configuration ??= configuration;

		public void Destroy() => configuration = null;

		public void LoadImage(string uri, IImageLoadingListener listener)
		{
			if (configuration == null)
				throw new InvalidOperationException("ImageLoader must be init with configuration before using");
			listener.OnLoadingStarted(uri, null);
			Task.Run(() =>
			{
				Bitmap bitmap = null;
				string error = null;
				var path = uri.StartsWith("file://") ? uri.Substring(7) : null;
				try
				{
					if (path == null)
						error = "Unsupported scheme: " + uri;
					else if (!File.Exists(path))
						error = path + " (No such file or directory)";
					else if ((bitmap = BitmapFactory.DecodeFile(path)) == null)
						error = "Cannot decode " + path;
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				new Handler(Looper.MainLooper).Post(() =>
				{
					if (bitmap != null)
						listener.OnLoadingComplete(uri, null, bitmap);
					else
						listener.OnLoadingFailed(uri, null, new FailReason(new Java.Lang.Throwable(error)));
				});
			});
		}
	}
}

namespace UniversalImageLoader.Core.Assist
{
	public class FailReason : Java.Lang.Object
	{
		public Java.Lang.Throwable Cause { get; }

		public FailReason(Java.Lang.Throwable cause) => Cause = cause;
	}
}

namespace UniversalImageLoader.Core.Listener
{
	public interface IImageLoadingListener : IJavaObject
	{
		void OnLoadingStarted(string imageUri, View view);
		void OnLoadingFailed(string imageUri, View view, FailReason failReason);
		void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage);
		void OnLoadingCancelled(string imageUri, View view);
	}
}
