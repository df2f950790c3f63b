// Stand-in for Mono's AOT.MonoPInvokeCallbackAttribute (Unity's AOT builds need it on native callbacks).
namespace AOT
{
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : System.Attribute
	{
		public MonoPInvokeCallbackAttribute(System.Type type)
		{
		}
	}
}
