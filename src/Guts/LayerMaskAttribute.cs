using UnityEngine;

namespace Guts
{
	/// <summary>
	/// Refers to multiple game object layers by name.
	/// </summary>
	public class LayerMaskAttribute : PropertyAttribute
	{
		/// <summary>
		/// Marker only; it carries no data, so the field's drawer supplies all behaviour.
		/// </summary>
		public LayerMaskAttribute()
		{
		}
	}	
}
