/*
 * A named request value whose Type decides where GetResponse puts it; ToString gives name=value.
 */
using System;

namespace Dicom.Express.Services
{
	public class Parameter
	{
		public string Name { get; set; }
		public object Value { get; set; }
		public ParameterType Type { get; set; }

		public override string ToString()
		{
			return string.Format("{0}={1}", Name, Value);
		}
	}
}
