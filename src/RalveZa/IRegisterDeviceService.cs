/*
 * Defines registering a device token together with its platform string.
 */
namespace RalveZa
{
    public interface IRegisterDeviceService
	{
        void RegisterDevice(string deviceToken, string platform);
    }
}
