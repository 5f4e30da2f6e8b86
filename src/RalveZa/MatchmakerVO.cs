/*
 * Data record for a matchmaker entry: text, asset URL with a Texture slot, queue, layout,
 * leaderboard, metadata and an id.
 */
using System.Collections.Generic;
using UnityEngine;
namespace RalveZa
{
	public class MatchmakerVO : IIdentifiable
	{
		public string name;

		public string description;

		public string asset_url;

		public string match_queue;

		public string layout_type;

		public string leaderboard_id;

		public Texture assetTexture;

		public Dictionary<string, string> metaData;

		public string id
		{
			get;
			set;
		}
	}
}
