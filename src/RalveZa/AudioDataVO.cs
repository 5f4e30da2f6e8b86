namespace RalveZa
{
    /// <summary>
    /// Keys of the audio table for sounds the code asks for by use.
    /// </summary>
    public class AudioDataVO
    {
        public static class AudioItemIdType
        {
            public const string CoinsSpend_SFX = "ui_currency_spend";
        }
    }
}
