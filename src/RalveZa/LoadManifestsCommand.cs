/*
 * Fetches the app manifests from the server and stores the URLs and variation maps that later data
 * and bundle loading read. The request is marked critical, sent at immediate priority, needs no
 * session token, and carries the data branch, environment version, bundle branch and runtime
 * platform. A non-empty success response copies each item into GameProperties by tag, copies any
 * manifest contents found in metadata into GameDataFetcher's fields, and then releases the
 * command. An empty response, a failure or a connection error each send the same request again
 * straight away with no count or pause, so the command stays retained until a non-empty response
 * arrives.
 */
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalveZa
{
    public class LoadManifestsCommand : Command
    {
        [Inject] public INetworkService networkService { get; set; }
        [Inject] public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }

        public override void Execute()
        {
            // Keeps the command alive until the manifests have been processed; Release is called
            // only in the non-empty success branch.
            Retain();
            TurboAnalyticsNetworkService.SendAppLoadAnalyticsPriService(AppLoadAnalyticsState.SERVER_MANIFESTS_INIT);

            Logger.Log("LoadManifestsCommand", GameLoggerLevel.COMMANDS);

            GetAppManifests();
        }

        /// <summary>
        /// A new request is built on each call, including retries, so the session data is read from
        /// GameProperties again every time.
        /// </summary>
        private void GetAppManifests()
        {
            // server manifest should contain data and bundle url
            List<string> tagIds = new List<string>(){
            "get-app-manifests"
            };

            GetItemRequestVO request = new GetItemRequestVO(tagIds: tagIds);
            request.importensFlag = NetworkImportanceFlag.Critical;
            request.session_data.Add("app_manifest_data_branch", GameProperties.dataBranch);
            request.session_data.Add("app_manifest_data_environment_version", GameProperties.dataEnvironmentVersion.ToString());
            request.session_data.Add("app_manifest_bundle_branch", GitBranch.name);
            request.session_data.Add("app_manifest_bundle_platform", BundleUtil.GetRuntimePlaformToBuildTarget(UnityEngine.Application.platform));
            request.SetRequiresSessionToken(false);
            request.priority = NetworkRequestPriority.IMMEDIATE;
            request.onSuccess = (response) =>
            {
                // The COMPLETE analytics state is sent before the item check, so an empty response
                // still reports completion and then retries.
                sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.SERVER_MANIFESTS_COMPLETE));
                if (response.items == null || response.items.Count == 0)
                {
                    Logger.Error("Manifest items empty.");
                    GetAppManifests();
                }
                else
                {
                    // Each item is assigned through an else-if chain, so an item carrying several
                    // of these tags sets only the first one it matches. Items with none of the
                    // tags are ignored. A later item with the same tag overwrites an earlier one.
                    foreach (ItemVO item in response.items)
                    {   
                        if (item.tag_ids.Contains("app_data_base_url"))
                            GameProperties.dataBaseUrl = item.data;

                        else if (item.tag_ids.Contains("app_data_manifest_url"))
                        {
                            GameProperties.dataManifestUrl = item.data;
                            if (item.metadata != null)
                            {
                                // Because these are out arguments, the fields are written on every
                                // call, even when the key is absent.
                                item.metadata.TryGetValue("manifest_contents_data", out GameDataFetcher.preDlDataManifestFile);
                                item.metadata.TryGetValue("manifest_contents_data2", out GameDataFetcher.preDlDataManifest);
                            }
                        }
                        else if (item.tag_ids.Contains("app_data_variations"))
                            GameProperties.dataVariations = JsonConvert.DeserializeObject<Dictionary<string, string>>(item.data);

                        else if (item.tag_ids.Contains("app_data_config_url"))
                        {
                            GameProperties.dataConfigUrl = item.data;
                            if (item.metadata != null)
                            item.metadata.TryGetValue("manifest_contents_config", out GameDataFetcher.preDlConfigData);
                        }
                        else if (item.tag_ids.Contains("app_bundle_base_url"))
                            GameProperties.bundleBaseUrl = item.data;

                        else if (item.tag_ids.Contains("app_bundle_manifest_url"))
                        {
                            GameProperties.bundleManifestUrl = item.data;
                            if (item.metadata != null)
                                item.metadata.TryGetValue("manifest_contents_bundle", out GameDataFetcher.preDlBundleManifest);
                        }
                        else if (item.tag_ids.Contains("app_bundle_variations"))
                            GameProperties.bundleVariations = JsonConvert.DeserializeObject<Dictionary<string, string>>(item.data);
                    }

                    // Runs only after every item in a non-empty response has been applied.
                    Release();
                }
            };
            request.onFailure = (response) =>
            {
                var meta = new Dictionary<string, object>();
                // The failure status is stored as analytics metadata as well as logged.
                meta[AnalyticsRecord.META_DATA_FIELD] = response.networkCallResponseStatus.ToString() ;
                sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.SERVER_MANIFESTS_FAIL,meta));
                Logger.Warn("Failed to load manifest: " + response.networkCallResponseStatus);
                GetAppManifests();
            };
            request.onConnectionError = (exception) =>
            {
                sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.SERVER_MANIFESTS_CONNECTION_ERROR));
                // A null exception gives the message without the " : details" suffix.
                Logger.Warn("Exeption occurred while loading manifest" + (exception == null ? string.Empty : (" : " + exception.ToString())));
                GetAppManifests();
            };
            networkService.ExecuteRequest(request);
        }
    }
}
