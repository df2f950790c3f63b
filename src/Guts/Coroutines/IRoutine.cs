namespace Guts.Coroutines
{
	/// <summary>
	/// A unit of work stepped once per update until it is done or killed.
	/// </summary>
	public interface IRoutine
	{
		bool Done { get; }
		void Kill();
		void Step();
	}
}
