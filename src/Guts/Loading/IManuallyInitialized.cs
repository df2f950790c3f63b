namespace Guts.Loading
{
	/// <summary>
	/// Set up (injection, registration) and then begun, in two phases the Loader runs.
	/// </summary>
	public interface IManuallyInitialized
	{
		void Setup();
		void Begin();
	}
}
