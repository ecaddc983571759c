/*
 * Describes a row of the pairing list. An entry without an address is a placeholder message, which
 * IsValid rejects and ToString shows as the name alone instead of "Name\nAddress".
 */
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class BluetoothDevice
	{
		public string Name { get; set; }
		public string Address { get; set; }
		public bool IsValid { get { return Address.IsNotNullEmpty(); } }

		public override string ToString()
		{
			var result = Name;
			if(Address.IsNotNullEmpty())
			{
				result = $"{Name}\n{Address}";
			}
			return result;
		}
	}
}
