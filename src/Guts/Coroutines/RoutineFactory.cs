using System.Collections;

namespace Guts.Coroutines
{
	/// <summary>
	/// For every sort of recognized object, return an IRoutine for that object.
	/// </summary>
	public static class RoutineFactory
	{
		/// <summary>
		/// Returns null for any other type, including null, which callers treat as no wait.
		/// </summary>
		public static IRoutine Make(object yielded)
		{			
			if (yielded is IRoutine)
			{
				// Returned as is, so the same instance is shared by whoever yielded it.
				return yielded as IRoutine;
			}
			
			if (yielded is IEnumerator)
			{
				return new MethodRoutine(yielded as IEnumerator);
			}
			
			// these are specially handled
			
			if (yielded is UnityEngine.AsyncOperation)
			{
				return new AsyncRoutine(yielded as UnityEngine.AsyncOperation);
			}
			
			if (yielded is System.Threading.EventWaitHandle)
			{
				return new EventWaitHandleRoutine(yielded as System.Threading.EventWaitHandle);
			}
			
			// unknown types are not waited on
			
			return null;
		}
	}
}
