/*
 * Loads gacha data and passes a success flag and a string to the callback.
 */
using System;
using UnityEngine;

namespace RalveZa
{
	public interface IGachaDataProvider
	{
		void Init(Action<bool, string> completeCallback);
	}
}
