/*
 * Outer login response: a status, plus the Login nested under "login".
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
	public class LoginDTO: EmptyDTO
	{
		[JsonProperty("login")]
		public Login Login {get;set;}
	}
}
