using UnityEngine;
using System.Collections;

namespace Guts.Coroutines
{
	/// <summary>
	/// A serializable script that can be attached to a game object to provide coroutine services.  Can 
	/// control the phase of updates.
	/// </summary>
	public class Coroutines : MonoBehaviour
	{		
		/// <summary>
		/// Selects which Unity callback drives the routines; only one phase steps them per frame.
		/// </summary>
		public enum Phase
		{
			FixedUpdate,
			Update,
			LateUpdate
		}
		
		private Phase phase = Phase.Update;
		private Routines routines = new Routines();
		
		public Coroutines()
		{
		}
		
		/// <summary>
		/// Kills every routine and drops the set, so any later Add or Kill on this component
		/// throws.
		/// </summary>
		public void OnDestroy()
		{
			// make sure all routines are properly killed when the MonoBehaviour goes away
			routines.KillAll();
			routines = null;
		}
		
		public void SetPhase(Phase phase)
		{
			this.phase = phase;
		}
		
		/// <summary>
		/// A new routine is stepped once immediately inside Add, before the next update.
		/// </summary>
		public IRoutine Add(System.Collections.IEnumerator enumerator)
		{		
			return routines.Add(enumerator);		
		}
		
		public IRoutine Add(IRoutine routine)
		{
			return routines.Add(routine);
		}
		
		public void Kill(IRoutine routine)
		{
			routines.Kill(routine);
		}
		
		public void FixedUpdate()
		{
			if (phase == Phase.FixedUpdate)
			{
				routines.Update();
			}
		}
		
		public void Update()
		{
			if (phase == Phase.Update)
			{
				routines.Update();
			}
		}
		
		public void LateUpdate()
		{
			if (phase == Phase.LateUpdate)
			{
				routines.Update();
			}
		}
	}
}
