namespace RalveZa
{
	/// <summary>
	/// The look of a map prefab: its scene render settings, applied when the map loads and each
	/// time the match scene shows again.
	/// </summary>
	public class MapPrefabVisualSettings : PrefabSceneRenderSettings
	{
		public void Apply()
		{
			UpdateSceneFromSettings();
		}
	}
}
