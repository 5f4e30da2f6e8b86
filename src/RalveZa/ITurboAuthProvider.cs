/*
 * Extends the auth provider with login by type, optional account auto-creation, and associating or
 * unassociating other providers. Unassociating reports back through a callback.
 */
using System;


namespace RalveZa
{
	public interface ITurboAuthProvider : IAuthProvider
    {
		void Login( TurboLoginType loginType, bool autocreateAccount );
		bool AssociateAuthProviderReady();
        void AssociateAuthProvider(TurboLoginType providerType);
        void UnassociateAuthProvider(TurboLoginType providerType, Action<bool, LoginResponseVO> callback);
	}
}
