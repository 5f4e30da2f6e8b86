/*
 * Copies the defense, hiding and sea-loading values from its VO once at construction; the private
 * setters keep them read-only.
 */
namespace RalveZa
{
	public class BuildingComponentModel : ComponentModel
	{
		public BuildingComponentModel(BuildingComponentVO vo)
			: base(vo)
		{
			this.defense = vo.defense;
			this.canHide = vo.can_hide;
			this.canLoadSea = vo.can_load_sea;
		}
	
		public int defense { get; private set; }
		public bool canHide { get; private set; }
		public bool canLoadSea { get; private set; }
		
	}
}
