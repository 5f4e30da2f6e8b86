/*
 * Empty view; Unity requires a GestureDetectable on its object.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	[RequireComponent(typeof(GestureDetectable))]
	public class LongPressView : View 
	{
		internal void Init()
		{
		} 
	}
}
