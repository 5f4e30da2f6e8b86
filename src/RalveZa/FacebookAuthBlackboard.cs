/*
 * State shared by the Facebook auth states: an init flag, a login-attempt flag and the access
 * token.
 */
using UnityEngine;

namespace RalveZa {
	public class FacebookAuthBlackboard {
		public bool initialized;
		public bool loginAttempted;
		public string accessToken;
		public bool deleteAccessToken;
	}
}
