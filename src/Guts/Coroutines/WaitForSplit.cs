/*
 * Runs all its routines side by side each Step and finishes only when every one has finished; Kill
 * kills all of them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Guts.Coroutines
{
	public class WaitForSplit : IRoutine
	{
		protected bool killed = false;
		protected bool done = false;
		protected IRoutine[] routines;
			
		public WaitForSplit(IList<IRoutine> routines)
		{
			this.routines = new IRoutine[routines.Count];
			for (int i = 0, n = routines.Count; i < n; ++i)
			{
				this.routines[i] = routines[i];
			}
		}

		public WaitForSplit(params IRoutine[] routines)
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
			
			// The count is rebuilt each Step from every routine's Done, so one that finished
			// earlier still counts; an empty array is done on the first Step, since 0 equals 0.
			int count = 0;
						
			for (int i = 0, n = routines.Length; i < n; ++i)
			{
				IRoutine routine = routines[i];
				
				if (!routine.Done)
				{
					routine.Step();
				}
			
				if (routine.Done)
				{
					++count;
				}
			}
						
			done = (count == routines.Length);
		}
	}
}
