using System;

namespace Guts
{
	public static class Utility
	{
		/// <summary>
		/// Returns an unqualified C# type name, given its qualified name.  If the type is
		/// unavailable, return the empty string just in case.
		/// </summary>
		public static string UnqualifyType(string name)
		{
			Type type = Type.GetType(name);
			
			return type == null ? "" : type.Name;
		}
	}
}
