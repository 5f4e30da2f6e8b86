namespace RalveZa.BattleCore
{
	/// <summary>
	/// One data file listed in the manifest, with where it is stored and, once loaded, its contents.
	/// </summary>
	public class ManifestFileVO
	{
		public string id;
		public int version;
		public string variation;
		public string path;
		public string hash;
		public string outputPath;

		public string localPath;
		public string stringData;
		public byte[] byteData;
		public byte[] preLoadedData;
		public DataSerializerType supportedTypes;
		public PreDataFormatType preDataFormatType;

		/// <summary>
		/// "id.version.variation", for example "unit.3.a".
		/// </summary>
		public string key
		{
			get { return string.Join(".", id, version.ToString(), variation); }
		}
	}
}
