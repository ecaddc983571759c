using System;

namespace CC.Utilities.Services
{
	public class ServiceException : Exception
	{
		public ServiceException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Raised by Execute when the response envelope carries a status other than "0".
	/// </summary>
	public class WebServiceException : ServiceException
	{
		public string[] Messages { get; private set; }
		public string Status { get; private set; }

		public WebServiceException(string[] messages, string status)
			: base(messages == null ? status : string.Join(Environment.NewLine, messages))
		{
			Messages = messages;
			Status = status;
		}
	}
}
