using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace Guts.Larva
{
	public static class Injector
	{
		/// <summary>
		/// Walk up the transform tree and add each node that has a Context
		/// on it.
		/// </summary>
		private static List<Context> LocateContexts(Transform start)
		{
			List<Context> contexts = new List<Context>();
			
			// Ordered nearest first, so a closer context overrides a farther one for the same
			// type.
			for (Transform t = start; t != null; t = t.parent)
			{
				Context c = t.GetComponent<Context>();
				
				if (c != null)
				{
					contexts.Add(c);
				}
			}
			
			return contexts;
		}
		
		/// <summary>
		/// Perform injection on the injectee.  Grab the bindings from the
		/// nearest context that has one.
		/// </summary>
		public static void Inject(object injectee, Transform start)
		{
			List<Context> contexts = LocateContexts(start);
			CachedClass cachedClass = Reflector.Instance.GetClass(injectee.GetType());
			
			foreach (PropertyInfo p in cachedClass.Properties)
			{
				foreach (Context context in contexts)
				{
					object value = context.GetValue(p.PropertyType);
					
					// Properties with no binding anywhere keep their current value.
					if (value != null)
					{
						p.SetValue(injectee, value, null);
						
						break;
					}
				}
			}
		}
	}
}
