/*
 * Holds the running routines for a driver that calls Update once per frame; Add steps a routine at
 * once and keeps it only if it isn't done yet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Guts.Coroutines
{
	public class Routines
	{
		/// <summary>
		/// Routines added since the last Update are held apart, so a routine started inside
		/// another's Step never changes the set being enumerated.
		/// </summary>
		private HashSet<IRoutine> newRoutines = new HashSet<IRoutine>();
		private HashSet<IRoutine> routines = new HashSet<IRoutine>();
		
		public Routines()
		{
		}
		
		public int Count
		{
			get { return routines.Count; }
		}
		
		~Routines()
		{
			KillAll();
		}
		
		public IRoutine Add(System.Collections.IEnumerator enumerator)
		{
			return enumerator == null ? null : Add(new MethodRoutine(enumerator));
		}
		
		public IRoutine Add(IRoutine routine)
		{
			if (routine == null)
			{
				return null;
			}
			
			// try to step the routine once
			routine.Step();
			
			// conditionally queue it as a new routine to process at the next opportunity
			if (!routine.Done)
			{
				newRoutines.Add(routine);
				return routine;
			}
			
			return null;
		}
		
		public void Kill(IRoutine routine)
		{
			if (routine != null && (routines.Contains(routine) || newRoutines.Contains(routine)))
			{
				routine.Kill();
			}
		}
		
		public void KillAll()
		{
			foreach (IRoutine r in newRoutines)
			{
				r.Kill();
			}
			
			foreach (IRoutine r in routines)
			{
				r.Kill();
			}
			
			newRoutines.Clear();
			routines.Clear();		
		}
		
		public void Update()
		{
			foreach (IRoutine routine in routines)
			{
				if (!routine.Done)
				{
					routine.Step();
				}			
			}
			
			// New routines join only after the stepping loop, so none is stepped twice in the
			// frame it was added; killed or finished ones are dropped below.
			foreach (IRoutine routine in newRoutines)
			{
				routines.Add(routine);
			}
			
			newRoutines.Clear();
			
			routines.RemoveWhere(r => r.Done);
		}
	}
}
