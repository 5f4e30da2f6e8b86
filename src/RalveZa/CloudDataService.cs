/*
 * Tracks whether cloud key-value storage finished initialising, and forwards received cloud data
 * to listeners by wrapping it in CloudData and dispatching it on cloudDataReceivedSignal.
 * Subclasses override the two protected callbacks to add handling and call the base versions.
 */
namespace RalveZa
{
	public class CloudDataService : ICloudDataService
    {
        [Inject]
        public CloudDataReceivedSignal cloudDataReceivedSignal { get; set; }

        [Inject]
        public CloudDataChangedSignal cloudDataChangedSignal { get; set; }

        public bool ready { get; protected set; }

        public void Init()
        {
        }

        public void SetString(string key, string value)
        {
        }

        public void SetFloat(string key, float value)
        {
        }

        public void SetBytes(string key, byte[] value)
        {
        }

        public void RequestValue(string key)
        {
        }

        protected virtual void OnCloudInitAction(SA.Common.Models.Result result)
        {
            // A failed result clears ready, even after an earlier success.
            if (result.IsSucceeded)
            {
                ready = true;
            }
            else
            {
                ready = false;
            }
        }

        protected virtual void OnCloudDataReceivedAction(iCloudData data)
        {
            // Empty payloads are dropped without any dispatch.
            if (!data.IsEmpty)
            {
                cloudDataReceivedSignal.Dispatch(new CloudData(data));
            }
        }
    }
}
