using System;

namespace Guts.Larva
{
	/// <summary>
	/// Attribute to indicate that a writable property should be
	/// bound to a value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class InjectAttribute : Attribute
	{
		public InjectAttribute()
		{
		}
	}
}
