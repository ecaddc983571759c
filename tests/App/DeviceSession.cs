using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Stubs;
using Dicom.BELLAVANReceiveSmart.Droid;
using SkiaSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dicom.Tests.App
{
	/// <summary>
	/// The app booted on the stand-in device against its own web service stand-in, driven as a clerk would.
	/// </summary>
	public sealed class DeviceSession : IDisposable
	{
		public LogisticsServer Server { get; }
		public string Data { get; }
		readonly int logStart;
		bool ended;

		public DeviceSession(LogisticsServer server = null, string data = null, params KeyValuePair<string, string>[] bonded)
		{
			Server = server ?? new LogisticsServer();
			Data = data ?? Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));
			lock (Device.Log)
				logStart = Device.Log.Count;
			Device.Boot(typeof(BELLAVANReceiveSmartApp).Assembly, Data, new Dictionary<string, string> { ["service_url"] = Server.Url }, bonded);
			Device.WaitIdle();
		}

		public string Screen => Device.ScreenText();

		/// <summary>
		/// Toasts, sounds and screens logged since this session began.
		/// </summary>
		public List<string> Log
		{
			get
			{
				lock (Device.Log)
					return Device.Log.Skip(logStart).ToList();
			}
		}

		public DeviceSession LogIn(string password = "dock-one")
		{
			Device.Type("etUserName", "clerk1");
			Device.Type("etPassword", password);
			Device.Tap("btnLogin");
			return this;
		}

		public DeviceSession Open(string shipment)
		{
			Device.Type("etShipment", shipment);
			Device.Tap("btnSearch");
			return this;
		}

		/// <summary>
		/// Types a piece number on the pieces screen and presses Done.
		/// </summary>
		public static void Enter(string number)
		{
			Device.Type("etWayBill", number);
			Device.Ime("etWayBill");
		}

		/// <summary>
		/// A blank picture file of that size, for the camera to answer with.
		/// </summary>
		public static string Picture(int width, int height)
		{
			var file = Path.GetTempFileName() + ".png";
			using (var bitmap = new SKBitmap(width, height))
			using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
				File.WriteAllBytes(file, data.ToArray());
			return file;
		}

		/// <summary>
		/// Ends the app as a user quitting; the next session over the same data resumes.
		/// </summary>
		public DeviceSession Restart()
		{
			Dispose();
			return new DeviceSession(Server, Data);
		}

		public void Dispose()
		{
			if (!ended)
				Device.Quit();
			ended = true;
		}
	}
}
