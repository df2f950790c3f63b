using System.Threading;

namespace Guts.Coroutines
{
	public class EventWaitHandleRoutine : IRoutine
	{
		private bool killed = false;
		private bool done = false;
		private EventWaitHandle eventWaitHandle;
		
		public EventWaitHandleRoutine(EventWaitHandle eventWaitHandle)
		{
			this.eventWaitHandle = eventWaitHandle;
		}
		
		public bool Done
		{
			get { return killed || done; }
		}
		
		public void Kill()
		{
			killed = true;
		}
		
		public void Step()
		{
			// poll the wait handle to see if the event has set
			done = eventWaitHandle.WaitOne(0, false);
		}
	}
}
