using UnityEngine;

namespace Guts.Coroutines
{
	/// <summary>
	/// Waits on a Unity AsyncOperation; completion is read from the operation rather than advanced
	/// by stepping.
	/// </summary>
	public class AsyncRoutine : IRoutine
	{
		private bool killed = false;
		private AsyncOperation async;
		
		public AsyncRoutine(AsyncOperation async)
		{
			this.async = async;
		}
		
		public bool Done
		{
			// Null operation throws here, since only killed short-circuits the check.
			get { return killed || async.isDone; }
		}
		
		public void Kill()
		{
			killed = true;
		}
		
		public void Step()
		{
			// do nothing, as enumeration of this is dependent on the value of a property inside the asynchronous operation
		}
	}
}
