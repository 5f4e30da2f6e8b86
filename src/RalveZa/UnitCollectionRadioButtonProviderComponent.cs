/*
 * Holds lookup tables that map each collection radio button to its unit button view, next to an
 * ordered list of those radio buttons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa 
{
	public class UnitCollectionRadioButtonProviderComponent : MonoBehaviour
    {
        public Dictionary<BaseRadioButtonView, UnitCollectionButtonView> buttonDictionary;
        public List<BaseRadioButtonView> radioButtonList;

        /// <summary>
        /// Replaces both containers with new empty instances.
        /// </summary>
        public void Clear()
        {
            buttonDictionary = new Dictionary<BaseRadioButtonView, UnitCollectionButtonView>();
            radioButtonList = new List<BaseRadioButtonView>();
        }
    }
}
