/*
 * Structural comparison with a supplied comparer, and a tuple ToString contract.
 */
using System.Collections;

namespace UniRx
{
	public interface IStructuralComparable
	{
		int CompareTo(object other, IComparer comparer);
	}

	internal interface ITuple
	{
		string ToString();
	}
}
