/*
 * Names the TestResult variant whose payload is a list of ProductVO entries.
 */
using System.Collections.Generic;
namespace RalveZa
{
	public class CatalogTestResult : TestResult<List<ProductVO>>
	{
	}
}
