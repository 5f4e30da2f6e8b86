// Stand-in for Unity Test Tools' UnityTest.TestRequest<,,> (the base of CatalogTestRequest), joined
// to the project's own RalveZa.TestRequest<,,>, the request that ITestFramework.ExecuteTest runs.
using System;

namespace UnityTest
{
    public class TestRequest<TestInput, TestOutput, TestResultValue> : RalveZa.TestRequest<TestInput, TestOutput, TestResultValue>
        where TestOutput : RalveZa.TestResult<TestResultValue>
    {
        public TestRequest(TestInput testInput, Func<TestInput, TestResultValue> executeAction, int numberOfRuns = 0, string actionName = "")
            : base(testInput, executeAction, numberOfRuns, actionName)
        {
        }
    }
}
