namespace RalveZa
{
    /// <summary>
    /// A unit's texture.
    /// </summary>
    public class UnitTextureBundle : AbstractTextureBundle
    {
    }
}
