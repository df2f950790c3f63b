/*
 * Caches, per type, the public writable properties marked Inject, which Injector then fills; the
 * Reflector singleton builds each CachedClass on first request and returns the same one
 * afterwards.
 */
using System;
using System.Collections.Generic;

namespace Guts.Larva
{
	public class CachedClass
	{
		private Type type;
		private List<System.Reflection.PropertyInfo> properties = new List<System.Reflection.PropertyInfo>();
		
		public CachedClass(Type type)
		{
			this.type = type;
			
			foreach (System.Reflection.PropertyInfo p in type.GetProperties())
			{
				InjectAttribute[] attrs = p.GetCustomAttributes(typeof(InjectAttribute), false) as InjectAttribute[];
				
				// Properties without a setter are skipped even when marked, since Injector calls
				// SetValue on them.
				if (attrs.Length > 0 && p.CanWrite)
				{
					properties.Add(p);
				}
			}
		}
		
		public Type Type
		{
			get { return type; }
		}
		
		public List<System.Reflection.PropertyInfo> Properties
		{
			get { return properties; }
		}
	}
	
	public class Reflector
	{
		private Dictionary<Type, CachedClass> cache = new Dictionary<Type, CachedClass>();
	
		private Reflector()
		{
		}
		
		private static Reflector instance = new Reflector();
		
		public static Reflector Instance
		{
			get { return instance; }
		}
		
		public void Clear()
		{
			// After Clear, the next GetClass for a type rescans its properties.
			cache.Clear();
		}
		
		public CachedClass GetClass(Type type)
		{
			if (cache.ContainsKey(type))
			{
				return cache[type];
			}
			else
			{
				CachedClass c = new CachedClass(type);
				cache[type] = c;
				
				return c;
			}
		}
	}
}
