namespace RalveZa
{
	/// <summary>
	/// Callback signature for an XP grant, taking the response and a success flag.
	/// </summary>
	public delegate void XPGrantedHandler(GrantXPResponseVO xpResponse, bool success);
}
