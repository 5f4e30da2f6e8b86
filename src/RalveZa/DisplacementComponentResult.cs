/*
 * Records which unit was displaced and the uids of its source and destination tiles.
 */
namespace RalveZa
{	
	public class DisplacementComponentResult : ComponentResult
	{
		public UnitModel targetUnit;
		
		public int srcTileUid;
		public int dstTileUid;
		
		public DisplacementComponentResult() 
		{
			
		}
		
		override public ComponentType componentType { get { return ComponentType.DISPLACEMENT; } }
	}
}
