// Stand-in for Unity Test Tools' UnityTest.TestResultState, named by src/ITestResult.cs.
namespace UnityTest
{
	public enum TestResultState
	{
	}
}
