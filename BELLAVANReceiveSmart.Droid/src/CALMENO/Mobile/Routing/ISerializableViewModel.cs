namespace CALMENO.Mobile.Routing
{
	/// <summary>
	/// View models the router saves with its stack; others are restored as null.
	/// </summary>
	public interface ISerializableViewModel
	{
	}
}
