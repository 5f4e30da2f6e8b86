/*
 * Loads configuration text into GameProperties through a coroutine on the operation executor,
 * keeping the command retained while it runs. Data already fetched into
 * GameDataFetcher.preDlConfigData is used as is; otherwise it is downloaded from
 * GameProperties.dataConfigUrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class LoadConfigDataCommand : Command
    {
        [Inject]
        public IOperationExecutor executor { get; set; }
        [Inject]
        public INetworkService networkService { get; set; }

        public override void Execute()
        {
            Retain();

            Logger.Log("LoadConfigDataCommand");

            executor.Execute(Download());
        }

        private IEnumerator Download()
        {
            string data = null;
            // A download error is logged and leaves data null, so GameProperties is not loaded,
            // but the command is still released.
            if (GameDataFetcher.preDlConfigData == null)
            {
                UnityWebRequest w = UnityWebRequest.Get(GameProperties.dataConfigUrl);
                yield return w.Send();

                if (w.error != null)
                {
                    Logger.Error(w.error);
                }
                else
                {
                    data = w.downloadHandler.text;
                    Logger.Log("'configData' Data Complete. (downloaded)", GameLoggerLevel.DATA_PROVIDER);
                }
            }
            else
            {
                data = GameDataFetcher.preDlConfigData;
                Logger.Log("'configData' Data Complete. (pre downloaded)", GameLoggerLevel.DATA_PROVIDER);
            }

            if (data != null)
            {
                // The text is parsed into a dictionary of properties, and GameProperties is loaded
                // from that dictionary.
                var properties = PropertiesUtil.ParseDictionary(data);
                GameProperties.Load(properties);
            }

            // Reached on every path, including a failed download.
            Release();
        }
    }
}
