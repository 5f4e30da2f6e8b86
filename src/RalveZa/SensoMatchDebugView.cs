/*
 * Declares an empty view type with nothing beyond its View base.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class SensoMatchDebugView : View 
	{
    }
}
