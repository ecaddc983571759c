using Newtonsoft.Json;
using System.Collections.Generic;


namespace Dicom.Express.Services
{
	/// <summary>
	/// Represents a rest response.
	/// </summary>
	public class RestReponse<T>
	{
		/// <summary>
		/// Maps the wire field names "messages", "status" and "data". Status "0" means success for
		/// Execute.
		/// </summary>
		[JsonProperty(PropertyName = "messages")]
		public string[] Message { get; set; }

		[JsonProperty(PropertyName = "status")]
		public string Status { get; set; }

		[JsonProperty(PropertyName = "data")]
		public T Data { get; set; }
	}

	/// <summary>
	/// Standard response with status as string: For posts and gets
	/// </summary>
	public class StandardRestResponse<T>
	{
		[JsonProperty(PropertyName = "messages")]
		public List<string> Messages { get; set; }

		[JsonProperty(PropertyName = "status")]
		public string Status { get; set; }

		[JsonProperty(PropertyName = "data")]
		public T Data { get; set; }
	}
}
