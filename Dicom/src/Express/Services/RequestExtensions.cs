/*
 * Fluent helpers that configure a RestRequest and send it with HttpClient. GetResponse builds the
 * URL from BaseUrl, Resource and the GetOrPost parameters. GetResponseMessage then attaches a body
 * chosen by RequestFormat (JSON, form-encoded, or multipart with files), plus the cookie and
 * headers. Exec reads the reply as a string and deserializes it with Json.NET. Read failures are
 * reported to ServiceErrorListener and give default(T), unless raiseException is set. Execute
 * reads a status/messages/data envelope on top of Exec.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Dicom.BELLAVANReceiveSmart.Services;
using CC.Utilities;
using CC.Utilities.Services;
using System.Text;

namespace Dicom.Express.Services
{
    public struct DateFormat
    {
        /// <summary>
        /// "s" is the .NET sortable date-time format specifier and "u" is the universal sortable
        /// one.
        /// </summary>
        public const string Iso8601 = "s";
        public const string RoundTrip = "u";
    }
	public interface IFormDataEnabled
	{
		IEnumerable<KeyValuePair<string, string>> GetFormData();
	}

	public static class RequestExtensions
	{
		/// <summary>
		/// XForm sends RequestBody parameters as application/x-www-form-urlencoded in POST and PUT
		/// bodies.
		/// </summary>
		public static RestRequest WithXForm(this RestRequest request)
		{
			request.RequestFormat = DataFormat.XForm;
			return request;
		}

		public static RestRequest WithJson(this RestRequest request)
		{
			request.RequestFormat = DataFormat.Json;
			return request;
		}

		/// <summary>
		/// Multipart sends RequestBody parameters as text parts, plus every added file.
		/// </summary>
		public static RestRequest WithMultipartFormData(this RestRequest request)
		{
			request.RequestFormat = DataFormat.MultipartFormData;
			return request;
		}

		/// <summary>
		/// Overwrites the method and resource; the verb helpers below all go through here.
		/// </summary>
		public static RestRequest To(this RestRequest request, string resource, Method method)
		{
			request.Method = method;
			request.Resource = resource;
			return request;
		}

		public static RestRequest Get(this RestRequest request, string resource)
		{
			return request.To(resource, Method.GET);
		}

		public static RestRequest Post(this RestRequest request, string resource)
		{
			return request.To(resource, Method.POST);
		}

		public static RestRequest Put(this RestRequest request, string resource)
		{
			return request.To(resource, Method.PUT);
		}

		public static RestRequest Delete(this RestRequest request, string resource)
		{
			return request.To(resource, Method.DELETE);
		}

		/// <summary>
		/// Body is only serialized when the format is Json and the method is POST or PUT.
		/// </summary>
		public static RestRequest Body(this RestRequest request, object body, DataFormat format = DataFormat.Json)
		{
			request.RequestFormat = format;
			request.AddBody(body);
			return request;
		}

		public static RestRequest Header(this RestRequest request, string name, string value)
		{
			request.AddHeader(name, value);
			return request;
		}

		/// <summary>
		/// Works like Exec: a successful read returns at once, and only a failed read or failed
		/// deserialization reaches the error path.
		/// </summary>
		public static async Task<T> ExecuteXForm<T>(this RestRequest request, bool raiseException = false)
		{
			var url = request.BaseUrl;

			Exception responseException = null;

			var isValidResponse = true;
			// Errors while sending are raised by GetResponse outside the try, so they reach the
			// caller even when raiseException is false.
			var response = await GetResponse(request, url);
			
			
			
			var result = default(T);
			if (isValidResponse)
			{
				try
				{
					var stringContent = await response.Content.ReadAsStringAsync();

					// An empty reply for a collection type gives a new empty instance instead of
					// null.
					if (string.IsNullOrEmpty(stringContent) && typeof(ICollection).IsAssignableFrom(typeof(T)))
						return Activator.CreateInstance<T>();

					result = JsonConvert.DeserializeObject<T>(stringContent);
					return result;
				}
				catch (Exception ex)
				{ 
				    responseException = ex;
                    isValidResponse = false;
				}
			}

            if (!isValidResponse & raiseException) { throw responseException; }
            // Reached only after a failed read. With raiseException false, the error is reported
            // against the owning service and default(T) is returned.
            ServiceErrorListener.Instance.NotifyServiceError(responseException, request.Service);
            result = default(T);

            return result;
		}

		/// <summary>
		/// Same as Exec, exposed as an extension so it fits the fluent chain.
		/// </summary>
		public static Task<T> ExecuteClean<T>(this RestRequest request, bool raiseException = false)
		{
			return Exec<T>(request, raiseException);
		}

        public static async Task<T> Exec<T>(RestRequest request, bool raiseException = false)
        {
            var url = request.BaseUrl;

            Exception responseException = null;
            // Sending sits outside the try below, so network errors propagate to the caller
            // whatever raiseException says.
            var response = await GetResponse(request, url);
            var isValidResponse = true;
            var result = default(T);
            try
            {
                var stringContent = await response.Content.ReadAsStringAsync();

                if (string.IsNullOrEmpty(stringContent) && typeof(ICollection).IsAssignableFrom(typeof(T)))
                    return Activator.CreateInstance<T>();

                result = JsonConvert.DeserializeObject<T>(stringContent);
                return result;

            }
            catch (Exception e)
            {
                responseException = e;
                isValidResponse = false;
            }

            if (!isValidResponse & raiseException) { throw responseException; }
            ServiceErrorListener.Instance.NotifyServiceError(responseException, request.Service);
            result = default(T);

            return result;
        }

		public static async Task<T> Execute<T>(this RestRequest request, bool raiseException = false)
		{
			// The reply is read as a RestReponse envelope, and the payload comes from its data
			// field.
			var res = await request.ExecuteClean<RestReponse<T>>(raiseException);
			// A failed request was already reported, and gives default(T). Any non-null status
			// other than "0" throws, carrying the server messages.
			if (res.IsNull())
				return default(T);
			if (!res.Status.IsNull() && res.Status != "0")
			{
				throw new WebServiceException(res.Message, res.Status);
			}

			return res.Data;
		}
		

		public static async Task<HttpResponseMessage> GetResponse(RestRequest request, string url)
		{
			var path = url;
			// Inserts a slash only when Resource does not start with one; a trailing slash on
			// BaseUrl is kept as it is.
			if (request.Resource.StartsWith("/"))
			{
				path = url + request.Resource;
			}
			else
			{
				path = url + "/" + request.Resource;
			}

			var query = request.GetQueryParams();
			if (query.Count > 0)
			{
				// Continues an existing query with & when the path already has a question mark.
				var queryString = path.Contains("?") ? "&" : "?";

				List<string> qp = new List<string>();
				foreach (var p in query)
				{
					// Only values are URL-encoded; names are added as given. For example,
					// action=login and refnum=A 1 give ?action=login&refnum=A+1.
					qp.Add(p.Key + "=" + System.Net.WebUtility.UrlEncode(p.Value));
				}

				queryString += String.Join("&", qp);
				path += queryString;
			}
			var headers = request.GetHeaders();
			var method = request.Method.ToString();
			var cookie = request.GetCookieHeaderString();

			return await request.GetResponseMessage(path, method, cookie, headers);
		}
		
		/// <summary>
		/// Only the first Cookie parameter is used, as name=value; a null value means no Cookie
		/// header.
		/// </summary>
		private static string GetCookieHeaderString(this RestRequest request)
		{
            var cookie = request.Parameters.FirstOrDefault(p => p.Type == ParameterType.Cookie);
            string cookieHeader = null;
            if (cookie != null && cookie.Value != null)
            {
                cookieHeader = cookie.Name + "=" + cookie.Value.ToString();
            }
			return cookieHeader;

		}

		/// <summary>
		/// Parameters with null values are skipped.
		/// </summary>
		private static NameValueCollection GetHeaders(this RestRequest request)
		{
			var header_params = request.Parameters.FindAll(p => p.Type == ParameterType.HttpHeader);
			NameValueCollection headers = new NameValueCollection();
			foreach (var param in header_params)
            {
                if (!param.Value.IsNull())
				    headers.Add(param.Name, param.Value.ToString());
			}
			return headers;
		}

		private static NameValueCollection GetQueryParams(this RestRequest request)
		{
			// GetOrPost parameters always go on the query string, whatever the method. Null values
			// are dropped, which is how an unset Token disappears from requests.
			var query_params = request.Parameters.FindAll(p => p.Type == ParameterType.GetOrPost);
			NameValueCollection query = new NameValueCollection();
			foreach (var param in query_params)
			{
                if (!param.Value.IsNull())
				    query.Add(param.Name, param.Value.ToString());
			}
			return query;
		}

		/// <summary>
		/// Method.PATCH has no case and reaches the InvalidOperationException.
		/// </summary>
		private static HttpMethod GetHttpMethodFromName(string name)
		{
			switch (name.ToUpper())
			{
				case "GET":
					return HttpMethod.Get;
				case "POST":
					return HttpMethod.Post;
				case "HEAD":
					return HttpMethod.Head;
				case "OPTIONS":
					return HttpMethod.Options;
				case "PUT":
					return HttpMethod.Put;
				case "DELETE":
					return HttpMethod.Delete;
				case "TRACE":
					return HttpMethod.Trace;
			}

			throw new InvalidOperationException();
		}


		private static async Task<HttpResponseMessage> GetResponseMessage(this RestRequest request, string url, string method, string cookie, NameValueCollection headers)
		{
			var req_method = GetHttpMethodFromName(method);

			// A new HttpClient is created for every request, and disposed with its message.
			var client = new HttpClient();


			var message = new HttpRequestMessage(req_method, url);

			// Only POST and PUT get a body; for other methods Body, body parameters and files are
			// ignored.
			if (req_method == HttpMethod.Put || req_method == HttpMethod.Post)
			{
				// A Json request with no Body is sent without content.
				if (request.RequestFormat == DataFormat.Json && request.Body != null)
				{
					string content = JsonConvert.SerializeObject(request.Body);


					message.Content = new StringContent(content, System.Text.Encoding.UTF8);
					message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
				}
				else if (request.RequestFormat == DataFormat.XForm)
				{
					var req_params = request.Parameters.Where(p => p.Type == ParameterType.RequestBody);
					var formdata = new List<KeyValuePair<string, string>>();
					
					foreach (var item in req_params)
					{
						var key = item.Name;
						// Null values are sent as empty fields instead of being dropped.
						var value = item.Value == null ? string.Empty : item.Value.ToString();
						formdata.Add(new KeyValuePair<string, string>(key, value));
					}

					message.Content = new FormUrlEncodedContent(formdata);
					message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");

				}
				else if (request.RequestFormat == DataFormat.MultipartFormData)
				{


					// The GUID gives each request its own boundary.
					string boundary = "----CCFBound" + Guid.NewGuid().ToString();

					var content = new MultipartFormDataContent(boundary);
					message.Content = content;

					var req_params = request.Parameters.Where(p => p.Type == ParameterType.RequestBody);
					
					foreach (var item in req_params)
					{
						var key = item.Name;
						// Text parts are URL-encoded before being added, so the server receives
						// encoded values inside the multipart body.
						var value = System.Net.WebUtility.UrlEncode(item.Value.ToString());
						content.Add(new StringContent(value), key);
						
					}
					// ContentLength is rebuilt from the file sizes before sending, so every
					// RequestProgressEventArgs carries the total across all files.
					request.ContentLength = 0;

					foreach (var file in request.Files)
					{
						var fileContent = new ProgressableStreamContent(await file.FileStream(), 1f / request.Files.Count);

						var len = fileContent.Size;
						request.ContentLength += len;

						fileContent.ProgressChanged += (object s, RequestProgressEventArgs p) =>
						{
							// Each chunk's byte count is added to UploadProgress, whose setter
							// raises UploadProgressChanged with the running total.
							request.UploadProgress += p.ByteTransfered;
						};

						fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
						{
							Name = file.Name,
							FileName = file.FileName
						};

						fileContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
						content.Add(fileContent);
					}
				}

				
			}
            
			// The cookie and custom headers apply to every method, whether or not it has a body.
			if (cookie != null)
				message.Headers.Add("Cookie", cookie);


			if (headers != null && headers.Count > 0)
			{
				foreach (var key in headers.AllKeys)
				{
					message.Headers.Add(key, headers[key]);
				}
			}
			try
			{
				// SendAsync with its default option buffers the response body, so Exec can still
				// read it after the finally block disposes the message and client.
				var response = await client.SendAsync(message);
			    return response;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				message.Dispose();
				client.Dispose();
			}
		}

	}
}
