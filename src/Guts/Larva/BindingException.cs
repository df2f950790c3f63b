/*
 * Thrown by Context.Bind when the instance isn't assignable to the bound type.
 */
using System;

namespace Guts.Larva
{
	public class BindingException : Exception
	{
		public BindingException(string message)
			: base(message)
		{
		}
	}
}
