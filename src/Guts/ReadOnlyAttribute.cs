using UnityEngine;

namespace Guts
{
	/// <summary>
	/// Disables the control so that it is read-only.
	/// </summary>
	public class ReadOnlyAttribute : PropertyAttribute
	{
		/// <summary>
		/// Marker only; the inspector drawer decides how the field is shown disabled.
		/// </summary>
		public ReadOnlyAttribute()
		{
		}
	}	
}
