namespace RalveZa
{
    /// <summary>
    /// Swatches of the active palette that rows alternate between.
    /// </summary>
    public static class GameDataIDs
    {
        public const ColorID ACTIVE_PALETTE_ALTBTN_LIGHT = ColorID.Default;
        public const ColorID ACTIVE_PALETTE_ALTBTN_DARK = ColorID.Alt;
    }
}
