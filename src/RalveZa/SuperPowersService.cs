/*
 * Looks up super-power component records in the injected component data, returning their
 * activation cost or details, and holds a flag telling whether elaborate animations are on.
 */
using System;
using System.Linq;
using RalveZa;

namespace RalveZa {


public class SuperPowersService : ISuperPowersService {

	#region dependencies

	[Inject]
	public IInventoryService inventoryService { get; set; }

	[Inject]
	public IComponentDataProvider componentsData { get; set; }

	#endregion

	public int GetSuperPowerActivationCost(string id)
	{
		if(!componentsData.ContainsKey(id)) {
			Logger.Error("Trying to get cost of non-existent super component: " + id);
			return 0;
		}

		ComponentVO comp = componentsData[id];
		// IsSubclassOf is false for an exact SuperPowerComponentVO, so only derived types count.
		// cost_points is divided by 100 with integer truncation: 250 becomes 2.
		if(comp.GetType().IsSubclassOf(typeof(SuperPowerComponentVO)))
			return ((SuperPowerComponentVO)comp).cost_points / 100;

		return 0;
	}

	public SuperPowerComponentVO GetSuperPowerComponentInfo(string id)
	{
		if(!componentsData.ContainsKey(id)) {
			//try to find it by super ability id
			foreach(ComponentVO comp in componentsData) {
				if(comp.GetType().IsSubclassOf(typeof(SuperPowerComponentVO))) {
					SuperPowerComponentVO supComp = comp as SuperPowerComponentVO;
					if(comp.type == id)
						return supComp;
					else if(supComp != null && supComp.visual_ids != null && supComp.visual_ids.Keys.Contains(id))
						return supComp;
				}
			}

			//couldnt find it?
			Logger.Error("Trying to get info of non-existent super component: " + id);
			return null;
		}

		ComponentVO compData = componentsData[id];
		if(compData.GetType().IsSubclassOf(typeof(SuperPowerComponentVO))) {
			return compData as SuperPowerComponentVO;
		}

		return null;
	}

	/// <summary>
	/// Starts false and changes only through the setter below.
	/// </summary>
	private bool elaborateAnimationsActive = false;
	public void SetElaborateAnimationsActive(bool active)
	{
		elaborateAnimationsActive = active;
	}
	
	public bool AreElaborateAnimationsActive()
	{
		return elaborateAnimationsActive;
	}
}

}
