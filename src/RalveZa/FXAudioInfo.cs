namespace RalveZa
{
    /// <summary>
    /// Keys of the audio table for common effects.
    /// </summary>
    public static class FXAudioInfo
    {
        public const string Common_GetItem = "common_get_item";
    }
}
