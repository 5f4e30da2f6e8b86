/*
 * Runs one form-encoded HTTP POST as a coroutine-style enumerator and turns the server reply into
 * a typed response with a status and callbacks. The first MoveNext builds the request from the
 * request object, applies the timeouts and retry budget for its importance flag, encodes the post
 * body and sends it. Later calls poll the underlying request, abort on cancellation or a stalled
 * transfer, and report whether to keep iterating. OnRequestComplete parses the reply and sets
 * responseStatus; the caller then invokes Complete to fire callbacks and get an optional analytics
 * record. Retry resets the state so the next MoveNext sends a fresh request while keeping the
 * decremented retry count.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RalveZa {

    public class NetworkCall<TResponse> : IEnumerator, IProgressValueProvider where TResponse : NetworkResponseVO, new() {

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public INetworkService networkService { get; set; }

        public ResponseStatus responseStatus { get; private set; }

        private HTTPRequest httpRequest;

        private TResponse responseVO;

        public NetworkRequestVO<TResponse> requestVO { get; private set; }

        /// <summary>
        /// Seconds without any upload or download progress callback after which MoveNext aborts a
        /// progress-tracked call as a connection error.
        /// </summary>
        public static int ACTIVITY_CHECK_TIMER = 90; // 90 seconds choke timer

        private Dictionary<string, string> postData;

        public long startTime = 0;
        public float downloadProgressPercent = 0;
        public float uploadProgressPercent = 0;
        public DateTime lastChange;
        public bool handlesProgress;
        private string startNetworkType;

        /// <summary>
        /// Sentinel meaning the retry budget has not yet been taken from the importance settings;
        /// SetupImportanceFlag replaces it only on the first send, so retries count down instead of
        /// refilling.
        /// </summary>
        private const int NEED_INIT = -1;
        /// <summary>
        /// Chunk size for escaping values, kept within the input length that Uri.EscapeDataString
        /// accepts on older .NET runtimes, which reject longer strings.
        /// </summary>
        private const int UriEscapeDataStringMaxSize = 32766; // 32766 = 32KB - 2
        private int retryCount = NEED_INIT;

        /// <summary>
        /// Only stores the request; nothing is sent until the first MoveNext. The injected services
        /// may still be null, and MoveNext checks them before use.
        /// </summary>
        public NetworkCall (NetworkRequestVO<TResponse> requestVO) {
            if (requestVO == null) {
                throw new ArgumentNullException ("requestVO");
            }

            this.requestVO = requestVO;

            this.httpRequest = null;
            this.responseVO = null;
            this.responseStatus = ResponseStatus.Init;
        }

        /// <summary>
        /// Builds an application/x-www-form-urlencoded body from pairs joined by "&amp;" in
        /// dictionary enumeration order, with each key and value escaped and the result encoded as
        /// UTF-8. A null value yields "key=" with nothing after it.
        /// </summary>
        private byte[] GetRawData (Dictionary<string, string> postData) {
            var build = new StringBuilder();
            int i = 0;
            foreach (var item in postData) {
                if (i++ > 0)
                    build.Append("&");

                build.Append(Uri.EscapeDataString(item.Key));
                build.Append("=");
                string value = item.Value;
                if (value != null)
                {
                    // Long values are escaped piece by piece and concatenated. For a
                    // 70,000-character value the chunks start at 0, 32766 and 65532, and the last
                    // one holds the remaining 4,468 characters.
                    for (int j = 0; j < value.Length; j += UriEscapeDataStringMaxSize) {

                        if (value.Length - j < UriEscapeDataStringMaxSize) {
                            build.Append(Uri.EscapeDataString(value.Substring(j)));
                        }else {
                            build.Append(Uri.EscapeDataString(value.Substring(j, UriEscapeDataStringMaxSize)));
                        }
                    }
                }else {
                    build.Append(Uri.EscapeDataString(string.Empty));
                }
            }

            return Encoding.UTF8.GetBytes(build.ToString());
        }

        /// <summary>
        /// Picks the connect timeout from how many retries have been spent: fewer than two gives
        /// start, otherwise end. With maxRetries 3, a count of 3 or 2 gives start, and 1 or 0 gives
        /// end.
        /// </summary>
        private int calcTimeout (int start, int end, int count, int maxRetries) {
            var retriesUsed = maxRetries - count;

            if (retriesUsed < 2) {
                return start;
            }
            return end;
        }

        /// <summary>
        /// Sets the read and connect timeouts and the retry budget on the newly built request. It
        /// runs on every send, so the critical and normal branches switch to the end connect
        /// timeout as retryCount drops.
        /// </summary>
        private void SetupImportanceFlag() {
            switch (requestVO.importensFlag) {
                case NetworkImportanceFlag.None:
                    httpRequest.Timeout = TimeSpan.FromSeconds (NetworkImportanceSettings.TIMEOUT_NONE);
                    retryCount = retryCount == NEED_INIT ? NetworkImportanceSettings.RESEND_NR_OF_TIMES_NONE : retryCount;
                    httpRequest.ConnectTimeout = TimeSpan.FromSeconds (NetworkImportanceSettings.CONNECT_TIMEOUT_NONE_START);
                    break;
                case NetworkImportanceFlag.Critical:
                    httpRequest.Timeout = TimeSpan.FromSeconds (NetworkImportanceSettings.TIMEOUT_CRITICAL);
                    retryCount = retryCount == NEED_INIT ? NetworkImportanceSettings.RESEND_NR_OF_TIMES_CRITICAL : retryCount;
                    int to = calcTimeout (NetworkImportanceSettings.CONNECT_TIMEOUT_CRITICAL_START, 
                        NetworkImportanceSettings.CONNECT_TIMEOUT_CRITICAL_END, 
                        retryCount, 
                        NetworkImportanceSettings.RESEND_NR_OF_TIMES_CRITICAL);
                    httpRequest.ConnectTimeout = TimeSpan.FromSeconds (to);
                    break;
                case NetworkImportanceFlag.CriticalWithProgressBar:
                    httpRequest.Timeout = TimeSpan.FromSeconds (NetworkImportanceSettings.TIMEOUT_CRITICAL);
                    // Overwrites the request's progress handling time; this must happen before
                    // MoveNext computes handlesProgress from it.
                    requestVO.progressHandlingTime = NetworkImportanceSettings.SHOW_PROGRESSBAR_TIME_CRITICAL;
                    retryCount = retryCount == NEED_INIT ? NetworkImportanceSettings.RESEND_NR_OF_TIMES_CRITICAL : retryCount;
                    int toP = calcTimeout (NetworkImportanceSettings.CONNECT_TIMEOUT_CRITICAL_START, 
                        NetworkImportanceSettings.CONNECT_TIMEOUT_CRITICAL_END, 
                        retryCount, 
                        NetworkImportanceSettings.RESEND_NR_OF_TIMES_CRITICAL);
                    httpRequest.ConnectTimeout = TimeSpan.FromSeconds (toP);
                    break;
                // Both sync-match flags share timings here, although only SyncMatch gets the other
                // request constructor in MoveNext.
                case NetworkImportanceFlag.SyncMatch:
                case NetworkImportanceFlag.DebugSyncMatch:
                    httpRequest.Timeout = TimeSpan.FromSeconds (NetworkImportanceSettings.TIMEOUT_SYNC_MATCH);
                    retryCount = retryCount == NEED_INIT ? NetworkImportanceSettings.RESEND_NR_OF_TIMES_SYNC_MATCH : retryCount;
                    httpRequest.ConnectTimeout = TimeSpan.FromSeconds (NetworkImportanceSettings.CONNECT_TIMEOUT_SYNC_MATCH_START);
                    break;
                case NetworkImportanceFlag.Ping:
                    httpRequest.Timeout = TimeSpan.FromSeconds (NetworkImportanceSettings.TIMEOUT_PING);
                    retryCount = retryCount == NEED_INIT ? NetworkImportanceSettings.RESEND_NR_OF_TIMES_PING : retryCount;
                    httpRequest.ConnectTimeout = TimeSpan.FromSeconds (NetworkImportanceSettings.CONNECT_TIMEOUT_PING_START);
                    break;
                default:
                    httpRequest.Timeout = TimeSpan.FromSeconds (NetworkImportanceSettings.TIMEOUT_NORMAL);
                    retryCount = retryCount == NEED_INIT ? NetworkImportanceSettings.RESEND_NR_OF_TIMES_NORMAL : retryCount;
                    int toN = calcTimeout (NetworkImportanceSettings.CONNECT_TIMEOUT_NORMAL_START, 
                        NetworkImportanceSettings.CONNECT_TIMEOUT_NORMAL_END, 
                        retryCount, 
                        NetworkImportanceSettings.RESEND_NR_OF_TIMES_NORMAL);
                    httpRequest.ConnectTimeout = TimeSpan.FromSeconds (toN);
                    break;
            }
        }

        /// <summary>
        /// Each call advances the transfer one step and returns true while the caller should keep
        /// waiting. A null httpRequest means either the first call or the first call after Reset,
        /// so the request is rebuilt and sent here.
        /// </summary>
        public bool MoveNext () {
            if (httpRequest == null) {

                Uri safeUri = NetworkUtil.GetSafeURI<TResponse>(requestVO);
                // With no usable URI nothing is sent, and iteration stops at once with
                // ConnectionError.
                if(safeUri == null){
                    responseStatus = ResponseStatus.ConnectionError;
                    return false;
                }

                // SyncMatch alone uses the overload taking two extra boolean options.
                if (requestVO.importensFlag == NetworkImportanceFlag.SyncMatch) {
                    httpRequest = new HTTPRequest (safeUri, HTTPMethods.Post, true, false, OnRequestComplete);
                } else {
                    httpRequest = new HTTPRequest (safeUri, HTTPMethods.Post, OnRequestComplete);
                }

                SetupImportanceFlag();

                if (requestVO.trackProgress) {
                    httpRequest.OnProgress = new OnDownloadProgressDelegate(OnDownloadProgress);
                    httpRequest.OnUploadProgress = new OnUploadProgressDelegate(OnUploadProgress);
                }

                // Progress counts as handled only when tracking is on and the handling time is not
                // the never value; SetupImportanceFlag may already have changed that time.
                handlesProgress = requestVO.trackProgress && requestVO.progressHandlingTime != NetworkService.PROGRESS_HANDLING_NEVER;
                httpRequest.Priority = requestVO.GetRequestPriorityInt ();

                postData = new Dictionary<string, string> ();
                // A failure while building post data sets InvalidSession or ParsingError. The body
                // is still encoded from the empty dictionary, but the status check below then ends
                // iteration without sending.
                try{
                    postData = NetworkUtil.CreatePostData<TResponse> (requestVO, userModel == null ? string.Empty : userModel.turboSessionToken);
                } catch (InvalidSessionException exception) {
                    Logger.Error (exception.Message);
                    responseStatus = ResponseStatus.InvalidSession;
                } catch (Exception exception) {
                    Logger.Error (exception.Message);
                    responseStatus = ResponseStatus.ParsingError;
                }

                httpRequest.SetHeader ("Content-Type", "application/x-www-form-urlencoded");
                httpRequest.RawData = GetRawData (postData);

                // Only a fresh or resent call is sent; lastChange starts the stall timer used for
                // progress-tracked calls.
                if (responseStatus == ResponseStatus.Init || responseStatus == ResponseStatus.Resend) {
                    startTime = DateTimeUtil.GetMillisecondsSinceEpoch ();
                    startNetworkType = SkuInfoUtil.GetNetworkType ();
                    httpRequest.Send ();
                    if(networkService != null){
                        networkService.connectionController.ReportStartNetworkCall ();
                    }
                    lastChange = DateTime.Now;
                } else {
                    return false;
                }

            }

            // Progress callbacks refresh lastChange, so 90 seconds without one aborts the request
            // and ends iteration with ConnectionError.
            if (requestVO.trackProgress) {
                if ((DateTime.Now - lastChange).TotalSeconds > ACTIVITY_CHECK_TIMER) {
                    httpRequest.Abort ();

                    if (requestVO.logsToConsole) {
                        Logger.Log ("Sanity Timeout (Abort):" + ToString() + " :" + responseStatus.ToString(), GameLoggerLevel.NETWORK_CALL);
                    }

                    responseStatus = ResponseStatus.ConnectionError;
                    return false;
                }
            }

            // Cancellation aborts the request without returning here; polling continues below with
            // status Aborted.
            if (requestVO.cancelled) {
                httpRequest.Abort ();
                responseStatus = ResponseStatus.Aborted;
            }

            // Keeps iterating while the request still advances or while no result has been
            // recorded yet.
            bool cont = httpRequest.MoveNext() || responseStatus == ResponseStatus.Init || responseStatus == ResponseStatus.Resend;

            // If the request has finished but OnRequestComplete has not set a status, the call is
            // marked ParsingResponse.
            if (httpRequest.State == HTTPRequestStates.Finished) {
                if (responseStatus == ResponseStatus.Init || responseStatus == ResponseStatus.Resend) {
                    responseStatus = ResponseStatus.ParsingResponse;
                    return cont;
                }
            }

            // Once the underlying request reports no further steps, iteration ends whatever the
            // status.
            if (!httpRequest.MoveNext()) {
                cont = false;
            }

            return cont;
        }

        /// <summary>
        /// Stores the downloaded fraction, 0 to 1, that GetProgress reads, and resets the stall
        /// timer checked in MoveNext.
        /// </summary>
        private void OnDownloadProgress (HTTPRequest request, int downloaded, int length) {
            downloadProgressPercent = (float)downloaded / (float)length;
            TimeSpan interval = DateTime.Now - lastChange;
            if (requestVO.logsToConsole) {
                Logger.Log (requestVO + " Downloaded: " + (downloadProgressPercent * 100f).ToString ("F2") + "% (" + interval.TotalSeconds + ")", GameLoggerLevel.NETWORK_CALL_STATS);
            }
            lastChange = DateTime.Now;
        }

        /// <summary>
        /// Records the upload fraction and, like download progress, resets the stall timer;
        /// GetProgress does not report this value.
        /// </summary>
        private void OnUploadProgress (HTTPRequest request, long uploaded, long length) {
            uploadProgressPercent = (float)uploaded / (float)length;
            TimeSpan interval = DateTime.Now - lastChange;
            if (requestVO.logsToConsole) {
                Logger.Log (requestVO + " Uploaded: " + (uploadProgressPercent * 100f).ToString ("F2") + "% (" + interval.TotalSeconds + ")", GameLoggerLevel.NETWORK_CALL_STATS);
            }
            lastChange = DateTime.Now;
        }

        /// <summary>
        /// Maps request state to a progress value: 0 before the request exists, a fixed 0.1 while
        /// queued, the download fraction while processing, 1 when finished, and 0 in any other
        /// state.
        /// </summary>
        public float GetProgress () {
            if (httpRequest == null) {
                return 0;
            }
            if (httpRequest.State == HTTPRequestStates.Processing) {
                return downloadProgressPercent;
            }else if (httpRequest.State == HTTPRequestStates.Queued) {
                return 0.1f;
            } else if (httpRequest.State == HTTPRequestStates.Finished) {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Spends one retry and clears the request so that the next MoveNext sends again. It
        /// returns false and changes nothing once the budget reaches zero; a call that never
        /// reached SetupImportanceFlag still holds the sentinel -1 and so cannot retry.
        /// </summary>
        public bool Retry () {
            if (retryCount <= 0) {
                return false;
            }
            if (requestVO.logsToConsole) {
                Logger.Log ("Retry sending: " + retryCount + " : " + requestVO.GetType (), GameLoggerLevel.NETWORK_CALL_STATS);
            }
            retryCount--;
            Reset ();
            return true;
        }

        /// <summary>
        /// Status Resend lets MoveNext send again, and retryCount is left unchanged.
        /// </summary>
        public void Reset () {
            this.httpRequest = null;
            this.responseVO = null;
            this.responseStatus = ResponseStatus.Resend;
        }

        /// <summary>
        /// Valid only after MoveNext has built the request; before that, httpRequest is null.
        /// </summary>
        public object Current {
            get { return httpRequest.Current; }
        }

        /// <summary>
        /// Call this after iteration ends. It copies the final status into the response, runs the
        /// success or failure callbacks, then builds an analytics record if the request asks for
        /// call stats. It returns null and runs no callbacks when there is no parsed response, for
        /// example after a connection error.
        /// </summary>
        public NetworkCallAnalyticsRecord Complete () {

            if (responseVO == null) {
                Logger.Error ("Attempt to call callbacks with no response: " + requestVO.method + " " + NetworkUtil.GetSerializedRequestData<TResponse> (requestVO, string.Empty));
                return null;
            }

            responseVO.networkCallResponseStatus = responseStatus;

            long receiveTime = DateTimeUtil.GetMillisecondsSinceEpoch ();
            if (responseVO.IsSuccess ()) {
                Success (responseVO);
            } else {
                Debug.LogError("Response ACK = " + responseVO.ack);
                // A failed response has its return_info replaced before the failure callbacks see
                // it.
                responseVO.return_info = "Network Call Failure";
                Failure (responseVO);
            }

            if (!requestVO.sendsCallStats) {
                return null;
            }

            var record = new NetworkCallAnalyticsRecord ();
            record.apiType = requestVO.method;
            // The "txn" key must be present in the post data, or the dictionary indexer throws.
            record.txn = postData ["txn"];
            record.sendTime = startTime;
            record.sendNetworkType = startNetworkType;
            record.receiveTime = receiveTime;
            record.receiveNetworkType = SkuInfoUtil.GetNetworkType ();
            // Device and app details are added only to records of calls sent without a session
            // token.
            if (!postData.ContainsKey("session_token")) {
                record.deviceId = SkuInfoUtil.GetDeviceId ();
                record.deviceModel = SkuInfoUtil.GetDeviceModel ();
                record.appPlatform = SkuInfoUtil.GetAppPlatform ();
                record.appVersion = SkuInfoUtil.GetAppVersion ();
                record.osVersion = SkuInfoUtil.GetOsVersion ();
            }

            return record;
        }

        private void Complete (TResponse response) {
            if (requestVO.onComplete != null) {
                requestVO.onComplete.Invoke (response);
            }
        }

        /// <summary>
        /// Only one of the two success callbacks runs, and the plain one takes precedence;
        /// onComplete follows in either case. Failure uses the same order.
        /// </summary>
        private void Success (TResponse response) {
            if (requestVO.onSuccess != null) {
                requestVO.onSuccess.Invoke (response);
            } else if (requestVO.onSuccessExt != null) {
                requestVO.onSuccessExt.Invoke (response, requestVO);
            }
            Complete (response);
        }

        private void Failure (TResponse response) {
            if (requestVO.onFailure != null) {
                requestVO.onFailure.Invoke (response);
            } else if (requestVO.onFailureExt != null) {
                requestVO.onFailureExt.Invoke (response, requestVO);
            }
            Complete (response);
        }

        /// <summary>
        /// The HTTP library invokes this when the request ends. A null response means no reply
        /// arrived: the status becomes ConnectionError and onConnectionError receives the request's
        /// exception. Otherwise the body is parsed, and a failed ack is refined into ForceUpdate,
        /// InvalidSession for an invalid or expired session, or Failure.
        /// </summary>
        private void OnRequestComplete (HTTPRequest originalRequest, HTTPResponse response) {
            
            if (response == null) {
                Logger.Error ("Completing request - response null: " + originalRequest.Uri.AbsoluteUri);
                responseStatus = ResponseStatus.ConnectionError;
                if (requestVO.onConnectionError != null) {
                    requestVO.onConnectionError.Invoke (originalRequest.Exception);
                }
            } else {
                try{
                    responseVO = NetworkUtil.ParseResponse<TResponse> (response.DataAsText, requestVO);

                    if (responseVO.IsFail ()) {
                        Logger.Error ("Completing request - failed response: " + response.DataAsText);
                        if(responseVO.IsAppRequiresUpdate()){
                            responseStatus = ResponseStatus.ForceUpdate;
                        }else if(responseVO.IsInvalidSession() || responseVO.IsExpiredSession()){
                            responseStatus = ResponseStatus.InvalidSession;
                        }else {
                            responseStatus = ResponseStatus.Failure;
                        }
                    } else {
                        responseStatus = ResponseStatus.Ok;
                    }
                } catch (Exception exception) {
					// If ParseResponse itself throws, responseVO is never assigned and stays null
					// after construction or Reset, so Complete logs instead of firing callbacks.
					Logger.Error ("Completing request - exception: " + originalRequest.Uri.AbsoluteUri);
					responseStatus = ResponseStatus.ParsingError;
					Logger.Error (exception.Message);
                    Logger.Error(response.DataAsText);
                    Logger.Error (exception.StackTrace);
				}
            }
        }
    }
}
