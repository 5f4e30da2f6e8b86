namespace RalveZa
{
	/// <summary>
	/// One damage tier of the HQ laser, built from a LaserDamageThresholdVO.
	/// </summary>
	public class LaserDamageThreshold
	{
		public LaserDamageThreshold(LaserDamageThresholdVO vo)
		{
			costPoints = vo.cost_points;
			damage = vo.damage;
			visualId = vo.visual_id;
			laserName = vo.laser_name;
		}

		public int costPoints { get; private set; }
		public int damage { get; private set; }
		public string visualId { get; private set; }
		public string laserName { get; private set; }
	}
}
