namespace RalveZa.TriggerSystem.Bridge
{
    /// <summary>
    /// Category names for triggers; these strings are the identifiers, so renaming one changes its
    /// match.
    /// </summary>
    public static class TriggerCateogy
    {
		
		
		/// <summary>
		/// Used for first-time user experience triggers.
		/// </summary>
		public const string Ftue = "Ftue";
		
		//Used for specific camera triggers
		public const string Camera = "Camera";

		//Used for triggers that are EVENT triggers
		public const string Event = "Event";

		//Used for UI triggers
		public const string UI = "UI";

		//Used for triggers that modify or control some aspect of the AI
		public const string AI = "AI";

		//Used for triggers that wrap around or control some aspect of the commands
		public const string Commands = "Commands";

		//Used for triggers that affect Tile object or provide Tiles
		public const string Tile = "Tile";

		//Used for triggers that modify a player's units or get information from them
		public const string Unit = "Unit";

		//Used for playing sounds, getting info about sounds, or modifying music
		public const string Sound = "Sound";

		/// <summary>
		/// Used for video triggers.
		/// </summary>
		public const string Video = "Video";

		//Used for triggers that modify game entities player controlled.
		public const string Player = "Player";

		/// <summary>
		/// Used for triggers about the user.
		/// </summary>
		public const string User = "User";

		//Used for general triggers that are all around pretty much any part of the game.
		public const string General = "General";

		//For triggers that modify buildings or get information
		public const string Building = "Building";

		//For actions that modify matches, such as adding units to a match or affecting match information directly
		public const string Match = "Match";

		//FOr actions that have to deal directly with another entities such as adding actions to them or destroying them
		public const string Entity = "Entity";

		//For triggers that can control patterns or change up the code flow in triggers
		public const string Code = "Code";

		//Specific for Math relates triggers, standard manipulation of numbers.
		public const string Math = "Math";

		//Used for triggers that deal with teams such as the Human and AI team or getting and setting general team information.
		public const string Team = "Team";

		//Used for triggers that deal with triggers, such as firing triggers by name.
		public const string Trigger = "Trigger";

		//Used for objectives
		public const string Objectives = "Objectives";

		//Used for inventory
		public const string Inventory = "Inventory";

		//Used for garage
		public const string Garage = "Garage";

		//Logic
		public const string Logic = "Logic";

		//Deprecated
		public const string Deprecated = "Deprecated";

		//Numbers 
		public const string Numbers = "Numbers";

		//Booleans
		public const string Booleans = "Booleans";

		//Strings 
		public const string Strings = "Strings";

    }
}
