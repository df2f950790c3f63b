/*
 * Runs its routines one after another and finishes after the last; the list is copied at
 * construction, and Kill kills every one of them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Guts.Coroutines
{
	public class WaitForSequence : IRoutine
	{		
		protected bool killed = false;
		protected bool done = false;
		protected IRoutine[] routines;
		protected int index = 0;
		
		public WaitForSequence(IList<IRoutine> routines)
		{
			this.routines = new IRoutine[routines.Count];
			for (int i = 0, n = routines.Count; i < n; ++i)
			{
				this.routines[i] = routines[i];
			}
		}

		public WaitForSequence(params IRoutine[] routines)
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
			
			// Finished routines are passed in one Step: if routines[0] and routines[1] are done,
			// index reaches 2 and routines[2] steps in the same call.
			while (index < routines.Length)
			{
				IRoutine routine = routines[index];
				
				if (!routine.Done)
				{
					routine.Step();
				}
			
				if (routine.Done)
				{
					++index;
				}
				else
				{
					break;
				}
			}
						
			// An empty array is done on the first Step.
			done = index == routines.Length;
		}
	}
}
