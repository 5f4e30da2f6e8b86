/*
 * Copies a player VO's fields into a read-only model, resolving the state string through
 * PlayerServerState, which gives null for an unknown state.
 */
namespace RalveZa
{
	public class PlayerModel
	{
		public PlayerModel(PlayerVO vo)
		{
			this.vo = vo;
			id = vo.id;
			name = vo.name;
			serverState = PlayerServerState.GetById(vo.state);
			photoUrl = vo.photo_url;
			archived = vo.archived;
			level = vo.level;
		}

		public bool IsUnknownPlayer
		{
			get
			{
				// False for every player; IsRealPlayer is not set here, so it starts false.
				return false;
			}
		}

        public bool IsRealPlayer { get; set; }
        public PlayerVO vo { get; private set; }
		public string id { get; private set; }
		public string name { get; private set; }
		public PlayerServerState serverState { get; private set; }
		public string photoUrl { get; private set; }
		public bool archived { get; private set; }
		public int level { get; set; }

		public const string PNP_ID = "pnp";
	}
}
