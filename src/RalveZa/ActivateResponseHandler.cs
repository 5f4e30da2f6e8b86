namespace RalveZa
{
    /// <summary>
    /// Called with the server's reply to an item activation, and whether it succeeded.
    /// </summary>
    public delegate void ActivateResponseHandler(ItemResponseVO itemResponse, bool success);
}
