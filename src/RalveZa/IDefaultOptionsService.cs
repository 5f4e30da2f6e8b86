/*
 * Sets default options based on the device, and sets the default app settings.
 */
using UnityEngine;

namespace RalveZa
{
public interface IDefaultOptionsService {
		void InitDefaultOptionsBasedOnDevice();
		void SetDefaultAppSettings();
}
}
