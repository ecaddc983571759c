/*
 * Registers no packages, since both arrays are empty.
 */
using System;

using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {
		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (new string[]{}, new System.Converter<string, Type> [] {});
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var n = TypeManager.LookupTypeMapping (mappings, javaType);
			// Returns null when the Java type has no mapping.
			if (n == null) return null;
			return Type.GetType (n);
		}
	}
}
