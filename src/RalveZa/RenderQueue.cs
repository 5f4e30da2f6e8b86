/*
 * Named integer render queue values, rising from Background at 1000 to Overlay at 4000, with
 * AlphaBlend at 2450.
 */
namespace RalveZa
{
    public static class RenderQueue
	{
		public const int Background  = 1000;
		public const int Geometry    = 2000;
		public const int AlphaBlend  = 2450;
		public const int Transparent = 3000;
		public const int Overlay     = 4000;
	}
}
