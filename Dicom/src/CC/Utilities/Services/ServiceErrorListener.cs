/*
 * A single shared Instance passes each reported service failure, with its exception and service,
 * to the ServiceError subscribers. If no one has subscribed, the report is dropped.
 */
using System;

namespace CC.Utilities.Services
{
	public class ServiceErrorListener
	{
		public static ServiceErrorListener Instance { get; } = new ServiceErrorListener();

		public event Action<Exception, IService> ServiceError;

		public void NotifyServiceError(Exception exception, IService service)
		{
			ServiceError?.Invoke(exception, service);
		}
	}
}
