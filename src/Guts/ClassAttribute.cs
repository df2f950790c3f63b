using UnityEngine;
using System;

namespace Guts
{
	/// <summary>
	/// Runtime attribute to specify a default type.
	/// </summary>
	public class ClassAttribute : PropertyAttribute
	{
		/// <summary>
		/// Type given by the attribute's user; null is stored as is.
		/// </summary>
		private Type type;
		
		public ClassAttribute(Type type)
		{
			this.type = type;
		}
		
		public Type Type
		{
			get { return type; }
		}
	}	
}
