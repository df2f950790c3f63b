/*
 * Sums Time.deltaTime per Step until it reaches delay, so only stepped frames count; a delay of
 * zero or less is done at once.
 */
using UnityEngine;

namespace Guts.Coroutines
{
	public class WaitForTime : IRoutine
	{
		private bool killed = false;
		private float delay;
		private float timer = 0f;
			
		public WaitForTime(float delay)
		{
			this.delay = delay;
		}
	
		public bool Done
		{
			get { return killed || timer >= delay; }
		}
		
		public void Kill()
		{
			killed = true;
		}
		
		public void Step()
		{
			if (Done)
			{
				return;
			}
						
			timer += Time.deltaTime;
		}
	}
}
