using UnityEngine;

namespace Guts.Coroutines
{
	/// <summary>
	/// Waits until the frame counter reaches the start frame plus the count; zero or negative is
	/// done at once.
	/// </summary>
	public class WaitForFrames : IRoutine
	{
		private bool killed = false;
		private int target;
					
		public WaitForFrames(int frames)
		{
			target = Time.frameCount + frames;
		}

		public bool Done
		{
			get { return killed || Time.frameCount >= target; }
		}
		
		public void Kill()
		{
			killed = true;
		}
		
		public void Step()
		{
			// no need to do anything, as the wait will be through
		}
	}
}
