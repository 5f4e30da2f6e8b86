/*
 * Routes server requests through five priority queues and handles the outcome of each call.
 * ExecuteRequest wraps a request in an injected NetworkCall and adds an ExecuteNetworkCall
 * coroutine to the queue for its priority. StartQueueingLoop, begun from PostConstruct, starts the
 * queues in the order sync-match, immediate, high, default, background. ExecuteNetworkCall waits
 * while offline or in force-update mode, steps the call while driving the progress UI, then
 * completes, retries, re-logs in or enters force-update mode depending on the response status.
 * ExecuteRequestOnRepeat polls a call periodically, while the static and instant paths post forms
 * with UnityWebRequest outside the queues and report through the request's callbacks.
 * PostConstruct must run before any request, because it creates the queues and the connection
 * controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using BestHTTP.Statistics;
using strange.extensions.injector.api;
using strange.extensions.promise.impl;
using UnityEngine;
using UnityEngine.Networking;

namespace RalveZa
{
    public class NetworkService : INetworkService
    {
        /// <summary>
        /// Set to true by a ForceUpdate response; from then on every ExecuteNetworkCall stalls in
        /// its first wait loop, and nothing in this class sets it back to false.
        /// </summary>
        private bool forceUpdateMode = false;
        
        /// <summary>
        /// Seconds to wait before re-queuing a call after a connection error; IMMEDIATE calls wait
        /// one frame instead, and NOTIFICATION and PING calls are dropped.
        /// </summary>
        private const int RETRY_DELAY = 2;
        /// <summary>
        /// Lowest value shown on the progress bar: an average progress of 0.02 is displayed as
        /// 0.05.
        /// </summary>
        public const float NETWORK_PROGRESS_INITIAL = 0.05f;
        
        /// <summary>
        /// Used to inject each queue and each NetworkCall so that their own [Inject] members are
        /// filled before use.
        /// </summary>
        [Inject(GameSceneInjection.MAIN_INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }
        [Inject] public IMessageService messageService { get; set; }
        [Inject] public IPauseDetectionService pauseDetectionService { get; set; }
        [Inject] public IOperationExecutor executor { get; set; }
        [Inject] public IAnalyticsService analyticsService { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IBattleNetworkService battleNetworkService { get; set; }
        [Inject] public IAuthService authService { get; set; }
        /// <summary>
        /// Listened to from StartQueueing; when it fires, the progress UI is shown in the
        /// Disconnected state.
        /// </summary>
        [Inject] public DataLoadTimedoutSignal dataLoadTimedoutSignal { get; set; }
        
        /// <summary>
        /// One queue per routing group in AddCallToNetworkQueue; the background queue also receives
        /// PING and NOTIFICATION calls.
        /// </summary>
        private ParallelOperationQueue _defaultPriorityQueue;
        private ParallelOperationQueue _backgroundPriorityQueue;
        private ParallelOperationQueue _highPriorityQueue;
        private ParallelOperationQueue _immediatePriorityQueue;
        private ParallelOperationQueue _syncMatchPriorityQueue;
        /// <summary>
        /// Its offline state decides whether requests are dropped or made to wait; it stays null
        /// until PostConstruct runs.
        /// </summary>
        public NetworkConnectionController connectionController { get; private set; }
        
        public NetworkService()
        {
            // Sets the BestHTTP log level globally, for every request made through that library.
            HTTPManager.Logger.Level = BestHTTP.Logger.Loglevels.Warning;
        }

        [PostConstruct]
        public void PostConstruct()
        {
            // Each queue is injected before StartQueueing, so the loop never starts a queue whose
            // dependencies are unset.
            _defaultPriorityQueue = new ParallelOperationQueue();
            injectionBinder.injector.Inject(_defaultPriorityQueue, false);
            
            _backgroundPriorityQueue = new ParallelOperationQueue();
            injectionBinder.injector.Inject(_backgroundPriorityQueue, false);
            
            _highPriorityQueue = new ParallelOperationQueue();
            injectionBinder.injector.Inject(_highPriorityQueue, false);
            
            _immediatePriorityQueue = new ParallelOperationQueue();
            injectionBinder.injector.Inject(_immediatePriorityQueue, false);

            _syncMatchPriorityQueue = new ParallelOperationQueue();
            injectionBinder.injector.Inject(_syncMatchPriorityQueue, false);
            
            // The loop reads only the queues, so starting it before connectionController exists
            // does not touch that field.
            StartQueueing();

            Logger.Log("NetworkService.PostConstruct", LoggerLevel.NETWORK);
            
            connectionController = new NetworkConnectionController(executor, messageService, pauseDetectionService, battleNetworkService);

            // A proxy is applied only when the property is non-empty; a malformed value makes the
            // Uri constructor throw here.
            if (!string.IsNullOrEmpty(GameProperties.connectionProxy))
            {
                Logger.Log("Using HTTPProxy :" + GameProperties.connectionProxy, LoggerLevel.NETWORK);
                HTTPManager.Proxy = new HTTPProxy(new Uri(GameProperties.connectionProxy));
            }
        }

        private void StartQueueing()
        {
            executor.Execute(StartQueueingLoop());
            dataLoadTimedoutSignal.AddListener(OnDataLoadTimedOut);
        }

        private void OnDataLoadTimedOut()
        {
            // The state is set before the UI is shown, so the UI opens in the Disconnected state.
            messageService.SetNetworkProgressUIState(NetworkProgressUIState.Disconnected);
            messageService.ShowNetworkProgressUI(null);
        }

        private IEnumerator StartQueueingLoop()
        {
            // Values from the last log, so that each statistic is logged only when it changes.
            // RequestsInQueue is logged only when positive: after 3, then 0, then 3, the
            // remembered value stays 3 and the second 3 is not logged.
            int requestsInQueue = 0, activeConnections = 0, connections = 0, freeConnections = 0, recycledConnections = 0;
            while (true)
            {
                var stats = HTTPManager.GetGeneralStatistics(StatisticsQueryFlags.All);
                if (stats.RequestsInQueue > 0 && stats.RequestsInQueue != requestsInQueue)
                {
                    Logger.Log("RequestsInQueue: " + stats.RequestsInQueue, GameLoggerLevel.NETWORK_CALL_STATS);
                    requestsInQueue = stats.RequestsInQueue;
                }
                if (stats.ActiveConnections != activeConnections)
                {
                    Logger.Log("ActiveConnections: " + stats.ActiveConnections, GameLoggerLevel.NETWORK_CALL_STATS);
                    activeConnections = stats.ActiveConnections;
                }
                if (stats.Connections != connections)
                {
                    Logger.Log("Connections: " + stats.Connections, GameLoggerLevel.NETWORK_CALL_STATS);
                    connections = stats.Connections;
                }
                if (stats.FreeConnections != freeConnections)
                {
                    Logger.Log("FreeConnections: " + stats.FreeConnections, GameLoggerLevel.NETWORK_CALL_STATS);
                    freeConnections = stats.FreeConnections;
                }
                if (stats.RecycledConnections != recycledConnections)
                {
                    Logger.Log("RecycledConnections: " + stats.RecycledConnections, GameLoggerLevel.NETWORK_CALL_STATS);
                    recycledConnections = stats.RecycledConnections;
                }

                // Sync-match is started on every pass that finds operations, whether or not it is
                // already running, and no frame is yielded after it.
                if (_syncMatchPriorityQueue.operationCount > 0)
                {
                    _syncMatchPriorityQueue.Start();
                }
                
                // Each of the immediate, high and default checks yields one frame when its queue
                // is running or has just been started. One pass can therefore span up to four
                // frames, and lower queues are checked later rather than blocked.
                if (_immediatePriorityQueue.isRunning)
                {
                    yield return null;
                }
                else if (_immediatePriorityQueue.operationCount > 0)
                {
                    _immediatePriorityQueue.Start();
                    yield return null;
                }
                
                if (_highPriorityQueue.isRunning)
                {
                    yield return null;
                }
                else if (_highPriorityQueue.operationCount > 0)
                {
                    _highPriorityQueue.Start();
                    yield return null;
                }

                if (_defaultPriorityQueue.isRunning)
                {
                    yield return null;
                }
                else if (_defaultPriorityQueue.operationCount > 0)
                {
                    _defaultPriorityQueue.Start();
                    yield return null;
                }

                // Background is started without yielding, so it adds no frame to the pass.
                if (!_backgroundPriorityQueue.isRunning && (_backgroundPriorityQueue.operationCount > 0))
                {
                    _backgroundPriorityQueue.Start();
                }

                // Guarantees at least one frame per pass even when every queue is idle, so the
                // endless loop never spins within a single frame.
                yield return null;
            }
        }

        /// <summary>
        /// Used as a progressHandlingTime: elapsed milliseconds can never exceed long.MaxValue, so
        /// a call with this value never shows the progress UI.
        /// </summary>
        public static long PROGRESS_HANDLING_NEVER = long.MaxValue;

        public void ExecuteRequest<TResponse>(NetworkRequestVO<TResponse> requestVO) 
                where TResponse : NetworkResponseVO, new () 
        {
            // While offline, any priority ordered below SYNC_MATCH in the enum is dropped with
            // only a log line, and none of its callbacks run.
            if (connectionController.IsOffline() && requestVO.priority < NetworkRequestPriority.SYNC_MATCH)
            {
                Logger.Log("************ Ignoring Request: " + requestVO.ToString() + " Priority: " + requestVO.priority + " METHOD: " + requestVO.method, GameLoggerLevel.NETWORK_CALL);
            }
            else
            {
                Logger.Log("************ ExecuteRequest: " + requestVO + " Priority: " + requestVO.priority, GameLoggerLevel.NETWORK_CALL);

                NetworkCall<TResponse> call = new NetworkCall<TResponse>(requestVO);
                injectionBinder.injector.Inject(call, false);

                // handleError is true here, so the call waits out offline periods and its failures
                // go through the error handling in ExecuteNetworkCall.
                AddCallToNetworkQueue(ExecuteNetworkCall(call, true), requestVO.priority);
            }
        }

        private void AddCallToNetworkQueue(IEnumerator call, NetworkRequestPriority priority)
        {
            // A priority matching no case adds nothing, so that coroutine never runs.
            switch (priority)
            {
                case NetworkRequestPriority.DEFAULT:
                    _defaultPriorityQueue.Add(call);
                    break;
                
                case NetworkRequestPriority.BACKGROUND:
                case NetworkRequestPriority.PING:
                case NetworkRequestPriority.NOTIFICATION:
                    _backgroundPriorityQueue.Add(call);
                    break;
                
                case NetworkRequestPriority.HIGH:
                    _highPriorityQueue.Add(call);
                    break;
                
                case NetworkRequestPriority.IMMEDIATE:
                    _immediatePriorityQueue.Add(call);
                    break;
                
                case NetworkRequestPriority.SYNC_MATCH:
                    _syncMatchPriorityQueue.Add(call);
                    break;
            }
        }

        /// <summary>
        /// Repeating calls run through the executor directly, not the queues, and are not checked
        /// for offline state at request time; the default interval is 10 seconds.
        /// </summary>
        public void ExecuteRequestOnRepeat<TResponse>(NetworkRequestVO<TResponse> requestVO, float frequency = 10, bool immediate = true)
                where TResponse : NetworkResponseVO, new()
        {
            NetworkCall<TResponse> call = new NetworkCall<TResponse>(requestVO);
            if (requestVO.logsToConsole)
                Logger.Log(requestVO.method, GameLoggerLevel.NETWORK_CALL);
            injectionBinder.injector.Inject(call, false);
            executor.Execute(ExecuteNetworkCallOnRepeat<TResponse>(call, frequency, immediate));
        }

        private IEnumerator ExecuteNetworkCall<TResponse>(NetworkCall<TResponse> call, bool handleError) 
                where TResponse : NetworkResponseVO, new()
        {
            // && binds tighter than ||, so this reads (offline && handleError) || forceUpdateMode.
            // Repeat calls, with handleError false, proceed while offline, but every call waits
            // under force update.
            while (connectionController.IsOffline() && handleError || forceUpdateMode)
            {
                yield return null;
            }

            // Only BACKGROUND waits here for the immediate and high queues; PING and NOTIFICATION
            // share the background queue but skip this wait.
            while (call.requestVO.priority == NetworkRequestPriority.BACKGROUND && 
                    (_immediatePriorityQueue.isRunning || _highPriorityQueue.isRunning))
            {
                yield return null;
            }

            if (call.requestVO.logsToConsole)
                Logger.Log("Execute:" + call.ToString() + " Priority: " + call.requestVO.priority.ToString(), GameLoggerLevel.NETWORK_CALL);

            // Each MoveNext advances the request by one step, with one frame yielded between
            // steps.
            while (call.MoveNext()) 
            {
                if (call.handlesProgress)
                {
                    var time2 = DateTimeUtil.GetMillisecondsSinceEpoch();
                    var timePassedCallingThis = time2 - call.startTime;

                    // Once elapsed time since call.startTime passes progressHandlingTime, the
                    // first such frame shows a hidden UI as Initiated, and later frames report
                    // Processing with the mean of download and upload progress, for example 0.6
                    // and 1.0 giving 0.8.
                    if (timePassedCallingThis > call.requestVO.progressHandlingTime)
                    {
                        if (messageService.GetNetworkProgressUIState() == NetworkProgressUIState.Hidden)
                        {
                            messageService.SetNetworkProgressUIState(NetworkProgressUIState.Initiated);
                            messageService.ShowNetworkProgressUI(null);
                        }
                        else
                        {
                            messageService.SetNetworkProgressUIState(NetworkProgressUIState.Processing);
                            var percent = (call.downloadProgressPercent + call.uploadProgressPercent) * 0.5f;
                            messageService.UpdateNetworkProgressUI(percent < NETWORK_PROGRESS_INITIAL ? NETWORK_PROGRESS_INITIAL : percent);
                        }
                    }
                }
                yield return null;
			}

            // A cancelled call hides the progress UI and exits without completing.
            if (call.requestVO.cancelled)
            {
                // A cancelled call gets no completion, callback or retry from this method.
                Logger.Log("Call cancelled:" + call.ToString() + " :" + call.requestVO.method, GameLoggerLevel.NETWORK_CALL);
                if (call.handlesProgress)
                {
                    messageService.SetNetworkProgressUIState(NetworkProgressUIState.Hidden);
                    messageService.HideNetworkProgressUI();
                }
                yield break;
            }

			// The UI is hidden before the status switch, so completion, retry and error handling
			// all run with it hidden.
			if (call.handlesProgress)
			{
                messageService.SetNetworkProgressUIState(NetworkProgressUIState.Hidden);
                messageService.HideNetworkProgressUI();
			}

            if (call.requestVO.logsToConsole)
                Logger.Log("Response:" + call.ToString() + " :" + call.responseStatus.ToString(), GameLoggerLevel.NETWORK_CALL);
            
            switch(call.responseStatus)
            {
                case ResponseStatus.Ok:
                // ParsingResponse is completed like Ok.
                case ResponseStatus.ParsingResponse:
                    // Complete yields an analytics record; only calls without a serverUrlOverride
                    // report their round-trip milliseconds to the connection controller.
                    AnalyticsRecord analyticsRecord = call.Complete();
                    if (string.IsNullOrEmpty(call.requestVO.serverUrlOverride))
                    {
                        var timePassed = DateTimeUtil.GetMillisecondsSinceEpoch();
                        connectionController.ReportOkayNetworkCall(timePassed - call.startTime);
                    }
                    if (analyticsRecord != null && GameProperties.connectionSendAnalytics)
                    {
                        analyticsService.SendRecord(analyticsRecord, EAnalyticsRecordFilter.Turbo, false, AnalyticsMessageTypeFilter.Network);
                    }
                    break;

                default:

                    // With handleError false, as in repeat calls, any non-Ok status is ignored: no
                    // completion and no retry, and the next repeat resets the call.
                    if (handleError)
                    {
                        if (call.requestVO.logsToConsole)
                            Logger.Log("Error:" + call.ToString() + " :" + call.responseStatus.ToString(), GameLoggerLevel.NETWORK_CALL);
                    
                        // Sync-match failures are handed straight to onFailureExt, or to onFailure
                        // when only that is set, with a null response and are never retried.
                        if (call.requestVO.priority == NetworkRequestPriority.SYNC_MATCH)
                        {
                            if (call.requestVO.onFailureExt != null)
                                call.requestVO.onFailureExt(null, call.requestVO);
                            else if (call.requestVO.onFailure != null)
                                call.requestVO.onFailure(null);
                        }
                        else if(call.responseStatus == ResponseStatus.InvalidSession)
                        {
                            // Every branch completes the call; only a non-login request made while
                            // the user is logged in also starts authService.LoginSession.
                            if (call.requestVO is LoginRequestVO)
                            {
                                call.Complete();
                            }
                            else if(userModel.loggedIn)
                            {
                                call.Complete();
                                authService.LoginSession();
                            }
                            else
                            {
                                call.Complete();
                            }

                        }
                        else if(call.responseStatus == ResponseStatus.ForceUpdate)
                        {
                            // The call is not completed here. Closing the dialog opens the store
                            // link, and forceUpdateMode halts all later calls at their first wait
                            // loop.
                            NativePopupType forceUpdatePopup = NativePopupType.FORCE_UPDATE;
                            NativeUtil.CreateNativeMessage(forceUpdatePopup.title, forceUpdatePopup.message, forceUpdatePopup.ok, OnForceUpdateDialogClose);
                            forceUpdateMode = true;
                        }
                        else if (call.responseStatus == ResponseStatus.ParsingError)
                        {
                            // When Retry returns true, a fresh coroutine for the same call object
                            // is queued at the same priority; otherwise an error is shown and the
                            // call is completed.
                            if (call.Retry())
                            {
                                AddCallToNetworkQueue(ExecuteNetworkCall(call, true), call.requestVO.priority);
                            }
                            else
                            {
                                messageService.ShowError("NETWORK_CALL_FAILED", true);
                                call.Complete();
                            }
                        }
                        else if (call.responseStatus == ResponseStatus.Failure)
                        {
                            call.Complete();
                        }
                        else if (call.responseStatus == ResponseStatus.ConnectionError)
                        {
                            // The error is reported before the wait, so the controller can switch
                            // to offline, and the retried coroutine then waits at its first loop
                            // until it is online again.
                            connectionController.ReportConnectionError();

                            var priority = call.requestVO.priority;

                            if (priority == NetworkRequestPriority.IMMEDIATE)
                            {
                                yield return null;
                            }
                            else if (priority == NetworkRequestPriority.NOTIFICATION || priority == NetworkRequestPriority.PING)
                            {
                                // NOTIFICATION and PING calls end here, with no retry and no
                                // completion.
                                yield break;
                            }
                            else
                            {
                                // Other priorities wait RETRY_DELAY seconds, that is 2, before the
                                // retry check.
                                yield return new WaitForSeconds(RETRY_DELAY);
                            }

                            if (call.Retry())
                            {
                                AddCallToNetworkQueue(ExecuteNetworkCall(call, true), priority);
                            }
                        }
                        else
                        {
                            // Any other status is only logged; the call is neither completed nor
                            // retried.
                            Logger.Error(string.Format("Unhandled response type: {0} ({1})", call.responseStatus, call.requestVO.method));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Polls isDone in a loop without yielding, so the method returns only after the request
        /// has finished and the promise has already been dispatched.
        /// </summary>
        public Promise<DownloadHandler> Download(string url) {
            Promise<DownloadHandler> promise = new Promise<DownloadHandler>();
            UnityWebRequest www = UnityWebRequest.Get(url);
            www.Send();
            while (!www.isDone)
            {
                
            }
            promise.Dispatch(www.downloadHandler);
            return promise;
        }

        /// <summary>
        /// Runs when the force-update dialog is dismissed.
        /// </summary>
        private void OnForceUpdateDialogClose()
        {
            NativeUtil.OpenAppStoreLink();
        }

        /// <summary>
        /// When immediate is set, runs once at once, then repeats forever: wait while offline, wait
        /// frequency seconds, reset the call, run it again. Reset clears the call's state from the
        /// previous run before reuse.
        /// </summary>
        private IEnumerator ExecuteNetworkCallOnRepeat<TResponse>(NetworkCall<TResponse> call, float frequency, bool immediate) 
                where TResponse : NetworkResponseVO, new()
        {
            if (immediate)
            {
                yield return ExecuteNetworkCall(call, false);
                call.Reset();
            }

            while (true)
            {
                while (connectionController.IsOffline())
                {
                    yield return null;
                }
                
                yield return new WaitForSeconds(frequency);
                call.Reset();
                yield return ExecuteNetworkCall(call, false);
            }
        }

        /// <summary>
        /// Synchronous path used without an instance: no queue, no injection and no offline check;
        /// a null URI goes straight to the failure callbacks with a null response.
        /// </summary>
        public static void ExecuteStaticWebRequest<TResponse>(NetworkRequestVO<TResponse> requestVO)
                where TResponse : NetworkResponseVO, new()
        {
            var uri = NetworkUtil.GetSafeURI(requestVO);

            if (uri == null)
            {
                Failure(requestVO, null);
                return;
            }

			// If CreatePostData throws, the post is sent with the empty dictionary created here.
			var postData = new Dictionary<string, string>();
            try
			{
                postData = NetworkUtil.CreatePostData(requestVO, null);
			}
			catch (InvalidSessionException)
			{
			}
			catch (Exception)
			{
			}

            try
            {
                WWWForm unityWWWForm = new WWWForm();
                foreach (var item in postData)
                {
                    unityWWWForm.AddField(item.Key, item.Value);
                }
                // Post fields are form-encoded, matching the Content-Type header set on the next
                // line.
                UnityWebRequest www = UnityWebRequest.Post(uri.AbsoluteUri, unityWWWForm);
                www.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
                www.Send();
                // Polls without yielding, so the caller waits here until the response arrives.
                while (!www.isDone)
                {
                }
                OnRequestComplete(www, requestVO);
            }
			catch(Exception e)
			{
                Logger.Error(e.Message + "\n" + e.StackTrace);
			}
        }

        /// <summary>
        /// Without a download handler, only onConnectionError runs, and onComplete is skipped.
        /// Otherwise the parsed response goes to Failure or Success, and the finally block calls
        /// Complete in every parse outcome. If parsing throws, that is the empty TResponse created
        /// on the first line.
        /// </summary>
        private static void OnRequestComplete<TResponse>(UnityWebRequest www, NetworkRequestVO<TResponse> requestVO)
                where TResponse : NetworkResponseVO, new()
        {
            var response = new TResponse();

            if (www.downloadHandler == null)
            {
                if (requestVO.onConnectionError != null)
                {
                    requestVO.onConnectionError(new Exception(www.error));
                }

                return;
            }

            try
			{
                response = NetworkUtil.ParseResponse(www.downloadHandler.text, requestVO);

                if (response.IsFail())
                {
                    Failure(requestVO, response);
                }
                
                else
                {
                    Success(requestVO, response);
                }
            }
			catch(Exception e)
			{
                Logger.Error(e.Message);
                Logger.Error(www.downloadHandler.text);
                Logger.Error(e.StackTrace);
                Failure(requestVO, response);
			}
            finally
            {
                Complete(requestVO, response);
            }
        }

        /// <summary>
        /// Invokes only onComplete, after Success or Failure in OnRequestComplete.
        /// </summary>
        private static void Complete<TResponse>(NetworkRequestVO<TResponse> requestVO, TResponse response)
                where TResponse : NetworkResponseVO
        {
            if (requestVO.onComplete != null)
            {
                requestVO.onComplete(response);
            }
        }

        /// <summary>
        /// onSuccess takes precedence, and onSuccessExt runs only when onSuccess is null, so at
        /// most one success callback fires.
        /// </summary>
        private static void Success<TResponse>(NetworkRequestVO<TResponse> requestVO, TResponse response)
                where TResponse : NetworkResponseVO
        {
            if (requestVO.onSuccess != null)
            {
                requestVO.onSuccess(response);
            }
            else if (requestVO.onSuccessExt != null)
            {
                requestVO.onSuccessExt(response, requestVO);
            }
        }

        /// <summary>
        /// onFailure takes precedence here, the opposite order to the sync-match and
        /// transport-error paths, which prefer onFailureExt.
        /// </summary>
        private static void Failure<TResponse>(NetworkRequestVO<TResponse> requestVO, TResponse response)
                where TResponse : NetworkResponseVO
        {
            if (requestVO.onFailure != null)
            {
                requestVO.onFailure(response);
            }
            else if (requestVO.onFailureExt != null)
            {
                requestVO.onFailureExt(response, requestVO);
            }
        }

        /// <summary>
        /// Like ExecuteStaticWebRequest, but sends through an executor coroutine and bypasses the
        /// queues and offline checks; onComplete is never called on this path.
        /// </summary>
        public void SendInstantNetworkRequest<TResponse>(NetworkRequestVO<TResponse> requestVO)
                where TResponse : NetworkResponseVO, new()
        {
            var uri = NetworkUtil.GetSafeURI(requestVO);

            if (uri == null)
            {
                Failure(requestVO, null);
                return;
            }

            var postData = new Dictionary<string, string>();
            try
            {
                postData = NetworkUtil.CreatePostData(requestVO, null);
            }
            catch (InvalidSessionException)
            {
            }
            catch (Exception)
            {
            }

            try
            {
                WWWForm unityWWWForm = new WWWForm();
                foreach (var item in postData)
                {
                    unityWWWForm.AddField(item.Key, item.Value);
                }
                UnityWebRequest www = UnityWebRequest.Post(uri.AbsoluteUri, unityWWWForm);
                www.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
                
                executor.Execute(SendNetworkRequest(www, requestVO));
            }
            catch(Exception e)
            {
                Logger.Error(e.Message + "\n" + e.StackTrace);
            }
        }

        private IEnumerator SendNetworkRequest<TResponse>(UnityWebRequest www, NetworkRequestVO<TResponse> requestVO)
                where TResponse : NetworkResponseVO, new()
        {
            // Yields on the send operation, then keeps polling isDone one frame at a time.
            yield return www.Send();

            while (!www.isDone)
            {
                yield return null;
            }

            // Transport errors go to onFailureExt with a null response, or to onFailure when only
            // that is set.
            if (www.isError)
            {
                if (requestVO.onFailureExt != null)
                    requestVO.onFailureExt(null, requestVO);
                else if (requestVO.onFailure != null)
                    requestVO.onFailure(null);
            }
            else
            {
                TResponse response = null;
                try
                {
                    // There is no IsFail check, so any parsed response goes to Success. Because
                    // Success runs inside the try, an exception thrown by a success callback is
                    // caught and also triggers Failure with a null response.
                    response = NetworkUtil.ParseResponse(www.downloadHandler.text, requestVO);
                    Success(requestVO, response);
                }
                catch(Exception e)
                {
                    Logger.Error("SendNetworkRequest: " + e.Message + "\n" + e.StackTrace);
                    
                    if (www.downloadHandler != null && !string.IsNullOrEmpty(www.downloadHandler.text))
                        Logger.Error(www.downloadHandler.text);
                    
                    Failure(requestVO, null);
                }
            }
        }
    }
}
