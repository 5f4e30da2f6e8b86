using System;
using System.Diagnostics;

namespace RalveZa
{
	/// <summary>
	/// Test framework.
	/// </summary>
	public partial interface ITestFramework 
	{
		/// <summary>
		/// Executes the test.
		/// </summary>
		/// <param name="executeAction">Execute action.</param>
		/// <param name="actionName">Action name.</param>
		/// <param name="numberOfTimes">Number of times.</param>
		void ExecuteTest(Action executeAction, string actionName, int numberOfTimes);

		/// <summary>
		/// Starts the test.
		/// </summary>
		/// <returns>The test.</returns>
		/// <param name="actionName">Action name.</param>
		Stopwatch StartTest(string actionName);

		/// <summary>
		/// Stops the test and returns the elapsed time in string.
		/// </summary>
		/// <returns>The test.</returns>
		/// <param name="actionName">Action name.</param>
		string StopTest(string actionName);
	}

	/// <summary>
	/// Test Request.
	/// </summary>
	/// <typeparam name="TestResult">The 1st type parameter.</typeparam>
	public class TestRequest<TestResult> where TestResult:class
	{
		/// <summary>
		/// The name of the action.
		/// </summary>
		public string actionName = string.Empty;

		/// <summary>
		/// The number of times.
		/// </summary>
		public int numberOfTimes;

		/// <summary>
		/// The execute action.
		/// </summary>
		public Action executeAction;

		/// <summary>
		/// The test result.
		/// </summary>
		public TestResult testResult;
	}

	/// <summary>
	/// Generic Test Request
	/// </summary>
	/// <typeparam name="TestInput">The 1st type parameter.</typeparam>
	/// <typeparam name="TestOutput">The 2nd type parameter.</typeparam>
	/// <typeparam name="TestResultValue">The 3rd type parameter.</typeparam>
	public class TestRequest<TestInput,TestOutput,TestResultValue> where TestOutput:TestResult<TestResultValue>
	{
		/// <summary>
		/// The name of the action.
		/// </summary>
		public string actionName = string.Empty;

		/// <summary>
		/// The number of times.
		/// </summary>
		public int numberOfTimes;

		/// <summary>
		/// The test input.
		/// </summary>
		public TestInput testInput;

		/// <summary>
		/// The execute action.
		/// </summary>
		public Func<TestInput, TestResultValue> executeAction;

		/// <summary>
		/// The test result.
		/// </summary>
		public TestResult testResult;

		/// <summary>
		/// Leaves fields at their defaults, so numberOfTimes is 0 and no runs happen.
		/// </summary>
		public TestRequest(){
		}

		/// <summary>
		/// numberOfRuns defaults to 0, which runs nothing.
		/// </summary>
		public TestRequest(TestInput testInput, Func<TestInput, TestResultValue> executeAction,int numberOfRuns=0, string actionName = ""){
			this.testInput = testInput;
			this.numberOfTimes = numberOfRuns;
			this.actionName = actionName;
			this.executeAction = executeAction;
		}
	}

	/// <summary>
	/// Test result.
	/// </summary>
	public class TestResult
	{
		/// <summary>
		/// The success rate.
		/// </summary>
		public float successRate;

		/// <summary>
		/// The number of runs completed.
		/// </summary>
		public int numberOfRunsCompleted;
	}

	/// <summary>
	/// Adds the value returned by a run to the shared counters.
	/// </summary>
	public class TestResult<TestResultValue>:TestResult
	{
		/// <summary>
		/// The test result value.
		/// </summary>
		public TestResultValue testResultValue;

		public TestResult(){
		}

		public TestResult(TestResultValue resultValue){
			this.testResultValue = resultValue;
		}
	}
}
