using UnityEngine;
using Guts.Coroutines;

namespace Guts.Messages
{
	/// <summary>
	/// Base class for all messages.
	/// </summary>
	public class Message
	{
		public Message()
		{
		}
	}
}
