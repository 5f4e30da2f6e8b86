namespace RalveZa.BattleCore
{
	/// <summary>
	/// All is 15, the OR of the four serializer bits.
	/// </summary>
	[System.Flags]
	public enum DataSerializerType
	{
		ZeroFormatter = 1 << 0,
		Json = 1 << 1,
		Bson = 1 << 2,
		CSV = 1 << 3,
		All = ZeroFormatter | Json | Bson | CSV,
		// The names the data loaders read the same serializers under.
		zero = ZeroFormatter,
		ZERO = ZeroFormatter,
		json = Json,
		JSON = Json
	}
}
