using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Guts.Coroutines;
using Guts.Larva;
using Guts.Loading;
using Guts.Messages;

namespace Guts
{
	/// <summary>
	/// An Unity MonoBehaviour subclass that also has a reference to a bus for sending and accepting messages.  Must be
	/// attached to an object in a MessageContext hierarchy (actually at the same node OK).
	/// </summary>
	public class MessageBehaviour : MonoBehaviour, IManuallyInitialized
	{
		[Inject]
		public MessageBus Messages { get; set; }
		
		[Inject]
		public Coroutines.Coroutines Coroutines { get; set; }
				
		/// <summary>
		/// Injection must run before registering with the bus, as Messages comes from the
		/// hierarchy.
		/// </summary>
		public virtual void Setup()
		{
			Injector.Inject(this, transform);
			
			if (Messages != null)
			{
				Messages.Add(this);
			}
		}
		
		public virtual void Begin()
		{
		}
		
		/// <summary>
		/// Unregisters so the bus keeps no reference to a destroyed component.
		/// </summary>
		public virtual void OnDestroy()
		{
			if (Messages != null)
			{
				Messages.Remove(this);
			}
		}
		
		public virtual void SendMessage(Message message)
		{
			if (Messages != null)
			{
				Messages.SendMessage(message);
			}
		}
		
		public virtual IRoutine RunCoroutine(IEnumerator enumerator)
		{
			return Coroutines == null ? null : Coroutines.Add(enumerator);
		}
		
		public virtual IRoutine RunCoroutine(IRoutine routine)
		{
			return Coroutines == null ? null : Coroutines.Add(routine);
		}
		
		/// <summary>
		/// Clears the caller's reference so a later kill call is a no-op.
		/// </summary>
		public virtual void KillCoroutine(ref IRoutine routine)
		{
			if (routine != null)
			{
				routine.Kill();
				routine = null;
			}
		}
	}
}
