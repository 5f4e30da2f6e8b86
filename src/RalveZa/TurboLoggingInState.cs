/*
 * Builds and sends one Turbo login request each time the state is entered. The command comes from
 * the blackboard: allow or disallow account autocreate for a normal login, or associate or
 * deactivate a provider. The access token is chosen by provider type, and normal logins also
 * request item tags and attach SKU info. The success callback stores the response and moves to
 * logged-in; the failure callback stores it, flags the session token for deletion on a normal
 * login, and moves to logged-out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RalveZa;

namespace RalveZa
{
	public class TurboLoggingInState : State<TurboAuthBlackboard>
    {
        #region Dependencies

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public INetworkService networkService { get; set; }

        [Inject]
        public IGameIntroService gameIntroService { get; set; }

        #endregion

        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);
            Login();
        }

        private void Login() {
            // Show attempts count if more than a threashold value
            if (data.attemptsCount < GameProperties.loginShowAttemptsAfter)
            {
                gameIntroService.SetLoadingMessage("LOADING_AUTHENTICATING_TURBO_LOGIN");
            }
            else
            {
                gameIntroService.SetLoadingMessage(string.Format("{0} ({1})", Localization.Get("LOADING_AUTHENTICATING_TURBO_LOGIN"), data.attemptsCount));
            }

            gameIntroService.SetIntroLoadingProgress(GameIntroState.Authenticating, 0.0f);

            var skuInfoObject = SkuInfoUtil.GetSkuInfoBlob();
            // Precedence is associateProvider, then unassociateProvider, then autocreateAccount;
            // for example, with associate and autocreate both true the request sends
            // associate-provider.
            string cmd = data.autocreateAccount ? "allow-account-autocreate" : "disallow-account-autocreate";
            if (data.associateProvider) {
                cmd = "associate-provider";
            } else if (data.unassociateProvider) {
                cmd = "deactivate-provider";
            }

            string providerType = data.providerType.id;
            string providerAccessToken = GetProviderAccessToken(data.providerType);
            string name = GetProviderName(data.providerType);

            Logger.Log($"Turbo Logging In State: providerType - {providerType}, name - {name}, command - {cmd}", GameLoggerLevel.AUTHENTICATION);

            LoginRequestVO requestVO = new LoginRequestVO(providerType, providerAccessToken);

            if (name != null) {
                requestVO.name = name;
            }

            // Only normal logins request the item tags and attach the SKU info blob as session
            // data.
            if (!data.associateProvider && !data.unassociateProvider) {
                requestVO.return_items_tag_ids = InventoryCategory.GetAllTagsExceptCurrency();
                requestVO.session_data = skuInfoObject;
            }

            requestVO.cmds = new List<string>() { cmd };
            // A session token is required only for link and unlink requests.
            requestVO.SetRequiresSessionToken(data.associateProvider || data.unassociateProvider);

			// Passing Device time to server as soon as user logs in as all entires into ELK
			// from now on should can be correlated to in with message sent from device
			requestVO.session_data.Add("device_time", DateTimeUtil.GetDeviceTime());
            // Milliseconds since the epoch are sent as a string, next to the formatted device
            // time.
            requestVO.session_data.Add("device_time_ms", DateTimeUtil.GetMillisecondsSinceEpoch().ToString());
            requestVO.session_data.Add("session_indicator_guid", AnalyticsService._guidToken);


            requestVO.onSuccess = (LoginResponseVO responseVO) => {
                data.responseVO = responseVO;
                stateMachine.ChangeState<TurboLoggedInState>();
			};
            // On failure, a normal login marks the saved session token for deletion, which
            // TurboLoggedOutState then carries out; link and unlink failures keep the token.
            requestVO.onFailure = (LoginResponseVO responseVO) => {
                data.responseVO = responseVO;
                if (!data.associateProvider && !data.unassociateProvider) {
                    data.deleteSessionToken = true;
                }
                stateMachine.ChangeState<TurboLoggedOutState>();
			};

            // Both callbacks are assigned before the request runs, so even an immediate response
            // reaches them.
            networkService.ExecuteRequest(requestVO);
        }

        /// <summary>
        /// Maps the provider type to its credential by comparing ids, and an unmatched type leaves
        /// the token null. DEV joins the user name and the machine name with a hyphen.
        /// </summary>
        private string GetProviderAccessToken(TurboLoginType providerType) {
            string providerAccessToken = null;
            if (providerType.id == TurboLoginType.SESSION.id) {
                providerAccessToken = userModel.turboSessionToken;
            } else if (providerType.id == TurboLoginType.FACEBOOK.id) {
                providerAccessToken = userModel.facebookAccessToken;
            } else if (providerType.id == TurboLoginType.PLATFORM.id) {
                providerAccessToken = userModel.platformAccessToken;
            } else if (providerType.id == TurboLoginType.DEVICE.id) {
                providerAccessToken = SkuInfoUtil.GetDeviceId();
            } else if (providerType.id == TurboLoginType.DEV.id) {
                providerAccessToken = ApplicationUtil.UserName + "-" + System.Environment.MachineName;
			}
            return providerAccessToken;
        }

        /// <summary>
        /// Only DEV logins send a display name; every other type returns null, so requestVO.name is
        /// left unset.
        /// </summary>
        private string GetProviderName(TurboLoginType providerType) {
            string name = null;
            if (providerType.id == TurboLoginType.DEV.id) {
                name = ApplicationUtil.UserName;
            }
            return name;
        }
    }
}
