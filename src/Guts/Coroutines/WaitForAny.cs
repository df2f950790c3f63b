/*
 * Finishes as soon as any one of its routines finishes, then kills the ones still running; the
 * list is copied into an array at construction.
 */
using System.Collections;
using System.Collections.Generic;

namespace Guts.Coroutines
{
	public class WaitForAny : IRoutine
	{
		protected bool killed = false;
		protected bool done = false;
		protected IRoutine[] routines;
			
		public WaitForAny(IList<IRoutine> routines)
		{
			this.routines = new IRoutine[routines.Count];
			for (int i = 0, n = routines.Count; i < n; ++i)
			{
				this.routines[i] = routines[i];
			}
		}

		public WaitForAny(params IRoutine[] routines)
		{
			this.routines = new IRoutine[routines.Length];
			for (int i = 0, n = routines.Length; i < n; ++i)
			{
				this.routines[i] = routines[i];
			}
		}

		public bool Done
		{
			get { return killed || done; }
		}
		
		public void Kill()
		{
			// A repeated Kill returns here without killing the children again.
			if (killed)
			{
				return;
			}
			
			killed = true;
			
			for (int i = 0, n = routines.Length; i < n; ++i)
			{
				routines[i].Kill();
			}
		}
		
		public void Step()
		{
			if (Done)
			{
				return;
			}
			
			// poll the routines, but once any is done, immediate end the wait and kill off the rest
			
			foreach (IRoutine routine in routines)
			{
				// Routines are polled in array order; one that is already done ends the wait
				// before later ones are stepped.
				if (!routine.Done)
				{
					routine.Step();
				}
				
				if (routine.Done)
				{
					done = true;
				
					break;
				}
			}
						
			// With an empty array nothing sets done, so only Kill ends the wait.
			if (done)
			{
				foreach (IRoutine r in routines)
				{
					if (!r.Done)
					{
						r.Kill();
					}
				}
			}
		}
	}
}
