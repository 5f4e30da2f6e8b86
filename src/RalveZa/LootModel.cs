namespace RalveZa
{
	/// <summary>
	/// Loot lying on a tile until a unit collects it.
	/// </summary>
	public class LootModel : GamePieceModel
	{
		public int hp;

		public LootModel(LootVO vo)
		{
			this.vo = vo;
			id = vo.id;
			hp = vo.loot_hp;
		}

		public LootVO vo { get; private set; }

		public LootStateVO ToStateVO()
		{
			return new LootStateVO
			{
				uid = uid,
				id = id,
				x = currentTile.position.x,
				y = currentTile.position.y,
				hp = hp
			};
		}

		public void FromStateVO(LootStateVO vo)
		{
			uid = vo.uid;
			hp = vo.hp;
		}
	}
}
