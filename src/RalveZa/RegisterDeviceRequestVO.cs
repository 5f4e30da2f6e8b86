namespace RalveZa
{
    /// <summary>
    /// Registers the device's push notification token for the platform.
    /// </summary>
    public class RegisterDeviceRequestVO : NetworkRequestVO<NetworkResponseVO>
    {
        public string platform;
        public string device_token;

        public RegisterDeviceRequestVO(string platform, string deviceToken)
            : base("device/register")
        {
            this.platform = platform;
            device_token = deviceToken;
        }
    }
}
