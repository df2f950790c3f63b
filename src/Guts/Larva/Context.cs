using UnityEngine;
using System;
using System.Collections.Generic;

namespace Guts.Larva
{
	/// <summary>
	/// Maps a type to one instance; a later Bind of the same type replaces the earlier one.
	/// </summary>
	public class Context : MonoBehaviour
	{
		private Dictionary<Type, object> bindings = new Dictionary<Type, object>();
		
		public Context()
		{
		}
		
		/// <summary>
		/// Binds the given type to the specified instance.
		/// </summary>
		public void Bind<T>(object instance)
		{
			// convenience wrapper for the other binding call
			Bind(typeof(T), instance);
		}
		
		/// <summary>
		/// Binds the type to the specified instance.
		/// </summary>
		public void Bind(Type type, object instance)
		{
			// Null arguments are ignored silently rather than throwing.
			if (type == null || instance == null)
			{
				return;
			}
			
			Type baseType = type;
			Type instanceType = instance.GetType();
			
			// Rejects an instance that cannot be assigned to the bound type, for example a
			// Transform bound as a Camera.
			if (!baseType.IsAssignableFrom(instanceType))
			{
				throw new BindingException(string.Format(
					"Type '{0}' is not assignable from type '{1}'!", baseType.FullName, instanceType.FullName));			
			}
			
			bindings[baseType] = instance;
		}
		
		public void Clear()
		{
			bindings.Clear();
		}
		
		public object GetValue(Type type)
		{
			object value = null;
			
			// Lookup is exact: a binding for a base type does not satisfy a request for a derived
			// type.
			bindings.TryGetValue(type, out value);
			
			return value;
		}
	}
}
