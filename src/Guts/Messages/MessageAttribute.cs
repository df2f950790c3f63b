using UnityEngine;
using System;

namespace Guts.Messages
{
	/// <summary>
	/// Attach to a message handling method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MessageAttribute : Attribute
	{
		public MessageAttribute()
		{
		}
	}
}
