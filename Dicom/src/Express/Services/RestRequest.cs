/*
 * Mutable description of one HTTP request, which RequestExtensions turns into an
 * HttpRequestMessage. Parameters holds every named value, and its ParameterType decides whether it
 * becomes a query string entry, body field, header or cookie. Files holds multipart uploads whose
 * streams open only when the body is built. While they are sent, file progress is added to
 * UploadProgress, whose setter raises UploadProgressChanged against ContentLength. The Add methods
 * return the same instance, so calls chain on one object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CC.Utilities.Services;

namespace Dicom.Express.Services
{
	/// <summary>
	/// Describes a request sent to a web service.
	/// </summary>
	public class RestRequest
	{
		private Method _method;
		private int _attempts;
		private long uploadProgress;
		private DataFormat _requestFormat = DataFormat.Json;

		/// <summary>
		/// Ties the request to its owning service, which the Exec error path reports against.
		/// RequestFormat starts as Json until a With helper changes it.
		/// </summary>
		public static RestRequest For(IService parent, string baseUrl, DataFormat format = DataFormat.Json)
		{
			return new RestRequest
			{
				BaseUrl = baseUrl,
				Service = parent
			};
		}

		public event EventHandler<RequestProgressEventArgs> UploadProgressChanged;
		public event EventHandler<RequestProgressEventArgs> DownloadProgressChanged;

		public bool OnlyGetCookieValue { get; set; }
		public IService Service { get; set; }
		public string BaseUrl { get; set; }
		public string Resource { get; set; }
		public object Body { get; set; }

		public RestRequest()
		{
			Parameters = new List<Parameter>();
			Files = new List<FileParameter>();
			RequestFormat = DataFormat.Json;
		}

		public RestRequest(Method method) : this()
		{
			this.Method = method;
			RequestFormat = DataFormat.Json;
		}

		public RestRequest(string resource, Method method) : this()
		{
			Resource = resource;
			this.Method = method;
			RequestFormat = DataFormat.Json;
		}

		public RestRequest(string resource, Method method, object body) : this()
		{
			Resource = resource;
			this.Method = method;
			RequestFormat = DataFormat.Json;
			AddBody(body);
		}

		public RestRequest(string resource) : this()
		{
			Resource = resource;
			this.Method = Method.GET;
			RequestFormat = DataFormat.Json;
		}

		/// <summary>
		/// The stream factory is stored, not called; GetResponseMessage awaits it when building the
		/// multipart body.
		/// </summary>
		public RestRequest AddFile(string name, Func<Task<Stream>> fileStream, string fileName, string contentType)
		{
			return AddFile(new FileParameter
			{
				Name = name,
				FileStream = fileStream,
				FileName = fileName,
				ContentType = contentType
			});
		}

		private RestRequest AddFile(FileParameter file)
		{
			Files.Add(file);
			return this;
		}

		public RestRequest AddBody(object obj, string xmlNamespace)
		{
			Body = obj;
			return this;
		}

		public RestRequest AddBody(object obj)
		{
			return AddBody(obj, "");
		}

		public RestRequest AddParameter(Parameter p)
		{
			Parameters.Add(p);
			return this;
		}

		/// <summary>
		/// Added as GetOrPost, which GetResponse always puts on the query string.
		/// </summary>
		public RestRequest QueryParam(string name, object value)
		{
			return AddParameter(new Parameter { Name = name, Value = value, Type = ParameterType.GetOrPost });
		}

		/// <summary>
		/// RequestBody parameters go into the form or multipart body, and only for POST and PUT.
		/// </summary>
		public RestRequest BodyParam(string name, object value)
		{
			return AddParameter(new Parameter { Name = name, Value = value, Type = ParameterType.RequestBody });
		}

		public RestRequest AddParameter(string name, object value, ParameterType type)
		{
			return AddParameter(new Parameter { Name = name, Value = value, Type = type });
		}

		public RestRequest AddHeader(string name, string value)
		{
			return AddParameter(name, value, ParameterType.HttpHeader);
		}

		public RestRequest AddCookie(string name, string value)
		{
			return AddParameter(name, value, ParameterType.Cookie);
		}

		public RestRequest AddUrlSegment(string name, string value)
		{
			return AddParameter(name, value, ParameterType.UrlSegment);
		}

		public List<Parameter> Parameters { get; private set; }

		public List<FileParameter> Files { get; private set; }

		public Method Method
		{
			get { return _method; }
			set { _method = value; }
		}

		public DataFormat RequestFormat
		{
			get { return _requestFormat; }
			set { _requestFormat = value; }
		}

		public string RootElement { get; set; }
		public string DateFormat { get; set; }
		public string XmlNamespace { get; set; }
		public object UserState { get; set; }
		public int Timeout { get; set; }

		/// <summary>
		/// Only this method changes the count.
		/// </summary>
		public void IncreaseNumAttempts()
		{
			_attempts++;
		}

		public int Attempts
		{
			get { return _attempts; }
		}

		public long ContentLength { get; set; }

		/// <summary>
		/// Only a change raises the event, with newBytes as the difference. Going from 300 to 500
		/// reports 500 sent and 200 new against ContentLength.
		/// </summary>
		public long UploadProgress
		{
			get { return uploadProgress; }
			set
			{
				if (uploadProgress != value)
				{
					var newBytes = value - uploadProgress;
					uploadProgress = value;
					if (UploadProgressChanged != null)
						UploadProgressChanged(this, new RequestProgressEventArgs(ContentLength, uploadProgress, newBytes));
				}
			}
		}
	}
}
