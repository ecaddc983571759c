namespace Dicom.Express.Services
{
	public enum ResponseStatus
	{
		None,
		Completed,
		Error,
		TimedOut,
		Aborted
	}
	/// <summary>
	/// Request method that specifies what HTTP method to use.
	/// </summary>
	public enum Method
	{
		GET,
		POST,
		PUT,
		DELETE,
		HEAD,
		OPTIONS,
		PATCH

	}

	/// <summary>
	/// Format of serialized data being sent with HttpRequest.
	/// </summary>
	public enum DataFormat
	{
		/// <summary>
		/// The enum order matters because DataFormat values compare by name, not by number.
		/// </summary>
		MultipartFormData,
		Json,
		XForm
	}

	/// <summary>
	/// Container for HTTP-specific parameters that get passed along with the Http Request.
	/// </summary>
	public enum ParameterType
	{
		Cookie, // sent as the Cookie header
		GetOrPost, // appended to the query string
		/// <summary>
		/// Stored, but never applied to the URL by RequestExtensions.
		/// </summary>
		UrlSegment,
		HttpHeader, // added to the request headers
		RequestBody// Used for getting request body.
	}
}
