using System;

namespace Guts.Coroutines
{
	/// <summary>
	/// Done re-evaluates the condition on every read, so it may run several times per frame.
	/// </summary>
	public class WaitForPredicate : IRoutine
	{
		private bool killed = false;
		private Func<bool> condition;
		
		public WaitForPredicate(Func<bool> condition)
		{
			this.condition = condition;
		}
		
		public bool Done
		{
			get { return killed || condition.Invoke(); }
		}
		
		public void Kill()
		{
			killed = true;
		}
		
		public void Step()
		{
			// do nothing, the wait is handled by the condition itself
		}
	}
}
