/*
 * Defines setting a maximum integer and updating the displayed values with an integer.
 */
using UnityEngine;

namespace RalveZa
{
	public interface IStatsSettable
	{
		void SetMaximum( int value );
		void UpdateValues( int value );
	}
}
