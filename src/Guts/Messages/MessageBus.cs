using System;
using System.Collections.Generic;
using System.Reflection;

namespace Guts.Messages
{
	/// <summary>
	/// Delivers each message to every added object's [Message] methods whose one parameter accepts it.
	/// </summary>
	public class MessageBus
	{
		private List<object> receivers = new List<object>();
		
		public void Add(object receiver)
		{
			if (receiver != null && !receivers.Contains(receiver))
			{
				receivers.Add(receiver);
			}
		}
		
		public void Remove(object receiver)
		{
			receivers.Remove(receiver);
		}
		
		public void SendMessage(Message message)
		{
			// a handler may add or remove receivers, so deliver to a copy
			foreach (object receiver in receivers.ToArray())
			{
				// private methods of base classes show only on their own type; an override and the
				// method it overrides share a base definition and are called once
				HashSet<MethodInfo> called = new HashSet<MethodInfo>();
				
				for (Type t = receiver.GetType(); t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						ParameterInfo[] p = m.GetParameters();
						
						if (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(message) && m.IsDefined(typeof(MessageAttribute), true) && called.Add(m.GetBaseDefinition()))
						{
							m.Invoke(receiver, new object[] { message });
						}
					}
				}
			}
		}
	}
}
