namespace CC.Utilities.Services
{
	/// <summary>
	/// A service that sends requests; errors of its requests are reported with it.
	/// </summary>
	public interface IService
	{
	}
}
