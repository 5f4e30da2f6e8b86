/*
 * The login providers that IAuthService.Login and Logout take.
 */
namespace RalveZa
{
	public enum EnumAuthProvider {
		Turbo,
		Platform,
		Facebook,
	}
}
