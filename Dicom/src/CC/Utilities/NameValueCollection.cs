using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CC.Utilities
{
	/// <summary>
	/// Ordered name/value pairs; a name may repeat.
	/// </summary>
	public class NameValueCollection : IEnumerable<KeyValuePair<string, string>>
	{
		readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

		public int Count => pairs.Count;

		public string[] AllKeys => pairs.Select(p => p.Key).Distinct().ToArray();

		/// <summary>
		/// The values of a repeated name are joined with commas; null when the name is absent.
		/// </summary>
		public string this[string name]
		{
			get
			{
				var values = pairs.Where(p => p.Key == name).Select(p => p.Value).ToList();
				return values.Count == 0 ? null : string.Join(",", values);
			}
		}

		public void Add(string name, string value)
		{
			pairs.Add(new KeyValuePair<string, string>(name, value));
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => pairs.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
