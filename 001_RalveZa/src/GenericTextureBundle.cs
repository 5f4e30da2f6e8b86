namespace RalveZa
{
    /// <summary>
    /// A texture of the generic library, such as a map's or an icon.
    /// </summary>
    public class GenericTextureBundle : AbstractTextureBundle
    {
    }
}
