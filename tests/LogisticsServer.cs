/*
 * Starts the web service from the LogisticsServer assembly in this process on a free loopback
 * port, then polls until it accepts connections before publishing its address.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace Dicom.Tests
{
	/// <summary>
	/// The web service stand-in, started in this process on a free loopback port with its own data and upload folder.
	/// </summary>
	public class LogisticsServer
	{
		public string Url { get; }
		public string Uploads { get; } = Path.Combine(Path.GetTempPath(), "uploads-" + Guid.NewGuid().ToString("N"));

		public LogisticsServer()
		{
			// Port 0 makes the system pick a free port, which is read and released so the server
			// can bind it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var address = "http://127.0.0.1:" + port;
			var args = new[] { "--urls", address, "--uploads", Uploads, "--Logging:LogLevel:Default=Warning" };
			// A background thread will not keep the test process alive.
			new Thread(() => Assembly.Load("LogisticsServer").EntryPoint.Invoke(null, new object[] { args })) { IsBackground = true }.Start();
			// 200 tries at 50 ms give about ten seconds; Url is set only once a connection
			// succeeds.
			for (var i = 0; i < 200; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port))
					{
						Url = address;
						return;
					}
				}
				catch (SocketException)
				{
					Thread.Sleep(50);
				}
			}
			throw new InvalidOperationException("The web service stand-in did not start");
		}
	}
}
