/*
 * Nested legend data. A legend lists terrain types, each type lists tile mappings, and each
 * mapping gives an int array, a prefab name, a rotation and a symmetry flag.
 */
namespace RalveZa
{
	public class TerrainTypeMappingVO{
		public int[] mMapping;
		public string mPrefabName;
		public int mRotation;
		public bool mRotationSymmetry;
	}

	public class TerrainTypeVO
	{
		public string mType;
		public TerrainTypeMappingVO[] mTileMapping;
	}

	public class TerrainLegendVO{
		public TerrainTypeVO[] mTerrainTypes;
	}
}
