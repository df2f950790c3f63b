namespace Guts.Loading
{
	/// <summary>
	/// Maps its bindings before anything in the hierarchy is set up.
	/// </summary>
	public interface IBindable
	{
		void MapBindings();
	}
}
