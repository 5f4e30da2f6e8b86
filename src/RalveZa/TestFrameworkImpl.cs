using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Test framework impl.
	/// </summary>
	public class TestFrameworkImpl : ITestFramework 
	{
		public TestFrameworkImpl()
		{
			ReInit ();
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>The instance.</returns>
		public static TestFrameworkImpl GetInstance(){
			// Created lazily on first request and shared from then on.
			if(instance == null) instance = new TestFrameworkImpl();
			return instance;
		}

		/// <summary>
		/// Reinitialize the running tests.
		/// </summary>
		private void ReInit()
		{
			runningTests = new Dictionary<string, Stopwatch>();
		}

		/// <summary>
		/// Executes the test.
		/// </summary>
		/// <param name="executeAction">Execute action.</param>
		/// <param name="actionName">Action name.</param>
		/// <param name="numberOfTimes">Number of times.</param>
		public void ExecuteTest(Action executeAction, string actionName, int numberOfTimes)
		{
			// One stopwatch times all runs together, not each run.
			StartTest (actionName);
			for (int i = 0; i < numberOfTimes; i++) {
				executeAction ();
			}
			string timetaken = StopTest(actionName);
			Logger.Debug("Running " + actionName + " " + numberOfTimes + " times takes: " + timetaken);
		}

		/// <summary>
		/// Executes the test.
		/// </summary>
		/// <param name="testRequest">Test request.</param>
		/// <typeparam name="I">The 1st type parameter.</typeparam>
		/// <typeparam name="O">The 2nd type parameter.</typeparam>
		/// <typeparam name="RV">The 3rd type parameter.</typeparam>
		public void ExecuteTest<I, O, RV>(TestRequest<I, O, RV> testRequest) where O:TestResult<RV>,new()
		{
			// Keeps only the last run's value.
			StartTest(testRequest.actionName);
			O result = new O();
			for (int i = 0; i < testRequest.numberOfTimes; i++) {
				result.testResultValue = testRequest.executeAction (testRequest.testInput);
				result.numberOfRunsCompleted ++;
			}
			// Every loop counts as completed, so the rate is 1 whenever numberOfTimes is above
			// zero; zero runs give 0 divided by 0.
			result.successRate = (float)result.numberOfRunsCompleted / (float)testRequest.numberOfTimes;
			testRequest.testResult = result;
			string timetaken = StopTest(testRequest.actionName);
			Logger.Debug("Running " + testRequest.actionName + " " + testRequest.numberOfTimes + " times takes: " + timetaken);
		}

		/// <summary>
		/// Starts the test.
		/// </summary>
		/// <returns>The test.</returns>
		/// <param name="actionName">Action name.</param>
		public Stopwatch StartTest(string actionName){
			Stopwatch stopWatch = new Stopwatch();
			// Starting a name that is already running throws, since the dictionary rejects
			// duplicate keys.
			runningTests.Add (actionName, stopWatch);
			stopWatch.Start ();
			return stopWatch;
		}

		/// <summary>
		/// Stops the test and returns the elapsed time in string.
		/// </summary>
		/// <returns>The test.</returns>
		/// <param name="actionName">Action name.</param>
		public string StopTest(string actionName){
			// Unknown names return an empty string after a warning instead of throwing.
			if (!runningTests.ContainsKey (actionName)) {
				Logger.Warn ("Test " + actionName + "  is not currently running");
				return string.Empty;
			}
			Stopwatch stopWatch = runningTests [actionName];
			stopWatch.Stop ();
			// Get the elapsed time as a TimeSpan value.
			TimeSpan ts = stopWatch.Elapsed;
			runningTests.Remove (actionName);
			// Formats as hours:minutes:seconds.milliseconds, e.g. 00:00:01.250; days are dropped.
			return string.Format("{0:00}:{1:00}:{2:00}.{3:000}",ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
		}

		private static TestFrameworkImpl instance = null;
		private Dictionary<string, Stopwatch> runningTests;
	}
}
