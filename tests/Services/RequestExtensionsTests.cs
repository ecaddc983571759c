/*
 * Checks how RestRequest builds requests and reads answers, using a RecordingServer that records
 * every incoming request and replies with the text set in Answer. xUnit makes a new instance per
 * test, so each test gets its own empty server, which Dispose releases afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CC.Utilities.Services;
using Dicom.Express.Services;
using Xunit;

namespace Dicom.Tests.Services
{
	public class RequestExtensionsTests : IDisposable
	{
		class Echo
		{
			public string Name { get; set; }
		}

		/// <summary>
		/// Empty IService, used only as the sender identity passed to RestRequest.For so the
		/// listener test can check which service was reported.
		/// </summary>
		class Service : IService { }

		readonly RecordingServer server = new RecordingServer();

		public void Dispose() => server.Dispose();

		[Fact]
		public async Task XFormRequest_EncodesQueryValuesAndFormFields_AndDropsNullQueryValues()
		{
			// Expected: A 1&2 is form-encoded to A+1%262 and appended with & to the query already
			// in the path, a null query value is dropped, but a null body field stays as empty=.
			await RestRequest.For(null, server.BaseUrl).WithXForm()
				.Post("app.html?action=save")
				.QueryParam("ref", "A 1&2")
				.QueryParam("skipped", null)
				.BodyParam("user", "j doe")
				.BodyParam("empty", null)
				.Header("X-Tag", "t1")
				.ExecuteClean<Echo>();

			var r = Assert.Single(server.Requests);
			Assert.Equal("POST", r.Method);
			Assert.Equal("/app.html?action=save&ref=A+1%262", r.Url);
			Assert.Equal("application/x-www-form-urlencoded", r.ContentType);
			Assert.Equal("user=j+doe&empty=", r.Body);
			Assert.Equal("t1", r.Headers["X-Tag"]);
		}

		[Fact]
		public async Task JsonRequest_WithLeadingSlash_SendsSerializedBody()
		{
			await RestRequest.For(null, server.BaseUrl).Post("/items").Body(new Echo { Name = "x" }).ExecuteClean<Echo>();

			var r = Assert.Single(server.Requests);
			Assert.Equal("/items", r.Url);
			Assert.StartsWith("application/json", r.ContentType);
			Assert.Equal("{\"Name\":\"x\"}", r.Body);
		}

		[Fact]
		public async Task Execute_ReturnsDataOnStatusZero_AndThrowsWithServerMessagesOtherwise()
		{
			// Status 0 yields the data object, any other status throws with the server's status
			// and messages, and a non-JSON body gives null instead of throwing.
			server.Answer = "{\"status\":\"0\",\"messages\":[],\"data\":{\"Name\":\"ok\"}}";
			var data = await RestRequest.For(null, server.BaseUrl).Get("x").Execute<Echo>();
			Assert.Equal("ok", data.Name);

			server.Answer = "{\"status\":\"3\",\"messages\":[\"first\",\"second\"]}";
			var ex = await Assert.ThrowsAsync<WebServiceException>(() => RestRequest.For(null, server.BaseUrl).Get("x").Execute<Echo>());
			Assert.Equal("3", ex.Status);
			Assert.Equal(new[] { "first", "second" }, ex.Messages);

			server.Answer = "not json";
			Assert.Null(await RestRequest.For(null, server.BaseUrl).Get("x").Execute<Echo>());
		}

		[Fact]
		public async Task ExecuteClean_OnUnreadableBody_ReportsToListenerOrThrowsWhenAsked()
		{
			server.Answer = "not json";
			var service = new Service();
			var reported = new List<IService>();
			Action<Exception, IService> handler = (e, s) => reported.Add(s);
			// The listener is a shared instance, so the handler is removed in finally to stop it
			// collecting reports from other tests.
			ServiceErrorListener.Instance.ServiceError += handler;
			try
			{
				// ExecuteClean swallows the parse failure, returns null and reports the service
				// given to For; passing true makes it throw instead.
				Assert.Null(await RestRequest.For(service, server.BaseUrl).Get("x").ExecuteClean<Echo>());
				Assert.Contains(service, reported);
				await Assert.ThrowsAnyAsync<Exception>(() => RestRequest.For(service, server.BaseUrl).Get("x").ExecuteClean<Echo>(true));
			}
			finally
			{
				ServiceErrorListener.Instance.ServiceError -= handler;
			}
		}
	}
}
