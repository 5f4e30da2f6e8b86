/*
 * Declares executing a typed test request whose output type must be a constructible TestResult.
 */
using System;
using System.Diagnostics;

namespace RalveZa
{
	public partial interface ITestFramework
	{
		void ExecuteTest<TestInput, TestOutput, TestResultValue>( TestRequest<TestInput, TestOutput, TestResultValue> testVO ) where TestOutput : TestResult<TestResultValue>, new();
	}
}
