/*
 * Runs an IEnumerator as a routine: each yielded value is wrapped by RoutineFactory.Make, and the
 * enumerator stays paused while that nested routine steps.
 */
using System.Collections;

namespace Guts.Coroutines
{
	public class MethodRoutine : IRoutine
	{
		protected bool killed = false;
		protected bool done = false;
		protected IEnumerator enumerator;
		protected IRoutine yielded;
		
		public MethodRoutine(IEnumerator enumerator)
		{
			this.enumerator = enumerator;
		}
		
		public bool Done
		{
			get { return killed || done; }
		}
		
		public void Kill()
		{
			killed = true;
			if (yielded != null)
			{
				yielded.Kill();
			}
		}
		
		public void Step()
		{
			if (Done)
			{
				return;
			}
			
			if (yielded == null)
			{
				MoveNext();
			}
			
			if (yielded != null)
			{
				yielded.Step();
				
				if (yielded.Done)
				{
					MoveNext();
				}
			}
		}
		
		private void MoveNext()
		{
			if (Done)
			{
				return;
			}
			
			done = !enumerator.MoveNext();
			// Values Make doesn't recognise, null included, give no nested routine, so the method
			// resumes on the next Step.
			yielded = Done ? null : RoutineFactory.Make(enumerator.Current);
		}
	}
}
