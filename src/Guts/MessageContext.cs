/*
 * Context that, in Setup, fills its Inject properties from contexts on its own node and ancestors,
 * then joins the injected message bus and leaves it on destroy; coroutine helpers return null
 * without injected Coroutines.
 */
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
	/// A Larva context that also has a reference to a bus for sending and accepting messages.
	/// </summary>
	public class MessageContext : Context, IBindable, IManuallyInitialized
	{
		[Inject]
		public MessageBus Messages { get; set; }
		
		[Inject]
		public Coroutines.Coroutines Coroutines { get; set; }
		
		public virtual void MapBindings()
		{
		}
				
		public virtual void Setup()
		{
			// The search starts at this node, so bindings made here in MapBindings, which
			// StartPrefab runs over the whole hierarchy before any Setup, can supply these
			// properties.
			Injector.Inject(this, transform);
			
			if (Messages != null)
			{
				Messages.Add(this);
			}
		}
		
		public virtual void Begin()
		{
		}
		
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
