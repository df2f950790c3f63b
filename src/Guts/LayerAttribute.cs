using UnityEngine;

namespace Guts
{
	/// <summary>
	/// Refers to a game object layer by name.
	/// </summary>
	public class LayerAttribute : PropertyAttribute
	{
		/// <summary>
		/// Marker only; it carries no data, so the field's drawer supplies all behaviour.
		/// </summary>
		public LayerAttribute()
		{
		}
	}	
}
