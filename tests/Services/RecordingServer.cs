/*
 * Serves HTTP on a free loopback port and records each request's method, raw URL, content type,
 * body and headers in Requests. It then replies with the current Answer as JSON. The loop runs on
 * a background task, so tests lock Requests when reading it, as the loop does when adding. Answer
 * is read for each request, so changing it affects only later calls. Dispose closes the listener,
 * which makes the pending wait throw and ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Dicom.Tests.Services
{
	/// <summary>
	/// A loopback HTTP server that records each request and answers with a given body.
	/// </summary>
	public sealed class RecordingServer : IDisposable
	{
		public class Recorded
		{
			public string Method, Url, ContentType, Body;
			public Dictionary<string, string> Headers;
		}

		readonly HttpListener listener = new HttpListener();
		public readonly List<Recorded> Requests = new List<Recorded>();
		public string Answer = "{}";
		public string BaseUrl { get; }

		public RecordingServer()
		{
			// Port 0 makes the system pick a free port, which is read and released so that
			// HttpListener can bind it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(BaseUrl + "/");
			listener.Start();
			Task.Run(Loop);
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				// Waiting throws once the listener is closed, and returning ends the loop.
				try { ctx = await listener.GetContextAsync(); } catch { return; }
				var headers = new Dictionary<string, string>();
				foreach (string key in ctx.Request.Headers.AllKeys)
					headers[key] = ctx.Request.Headers[key];
				using (var reader = new StreamReader(ctx.Request.InputStream))
					lock (Requests)
						Requests.Add(new Recorded
						{
							Method = ctx.Request.HttpMethod,
							Url = ctx.Request.RawUrl,
							ContentType = ctx.Request.ContentType,
							Body = reader.ReadToEnd(),
							Headers = headers
						});
				var bytes = Encoding.UTF8.GetBytes(Answer);
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
		}

		public void Dispose() => listener.Close();
	}
}
