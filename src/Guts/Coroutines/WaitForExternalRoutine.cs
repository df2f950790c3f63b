/*
 * Waits on a routine that something else steps: Done mirrors it, and Kill only stops this wait,
 * not the watched routine.
 */
namespace Guts.Coroutines
{
	public class WaitForExternalRoutine : IRoutine
	{
		private bool killed = false;
		private IRoutine routine;
		
		public WaitForExternalRoutine(IRoutine routine)
		{
			this.routine = routine;
		}

		public bool Done
		{
			get { return killed || routine.Done; }
		}
		
		public void Kill()
		{
			killed = true;
		}
		
		public void Step()
		{
			// do nothing, this is externally managed
		}
	}
}
