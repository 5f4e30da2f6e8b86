// Stand-in for Advanced FPS Counter (AFPSCounter): a component that holds the settings of its fps,
// memory and device counters and draws nothing.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public enum OperationMode
    {
        Disabled,
        Background,
        Normal
    }

    public class AFPSCounter : MonoBehaviour
    {
        public static AFPSCounter Instance { get; private set; }

        public bool keepAlive = true;
        public OperationMode OperationMode = OperationMode.Normal;
        public readonly FPSCounterData fpsCounter = new FPSCounterData();
        public readonly MemoryCounterData memoryCounter = new MemoryCounterData();
        public readonly DeviceInfoCounterData deviceInfoCounter = new DeviceInfoCounterData();

        /// <summary>
        /// Puts one counter in the scene, on a GameObject of its own; a second call keeps the first.
        /// </summary>
        public static AFPSCounter AddToScene()
        {
            if (Instance == null)
            {
                Instance = new GameObject("Advanced FPS Counter").AddComponent<AFPSCounter>();
            }
            return Instance;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }

    public class BaseCounterData
    {
        public bool Enabled = true;
        public Labels.LabelAnchor Anchor;
    }

    public class FPSCounterData : BaseCounterData
    {
        public bool ShowAverage = true;
        public bool ShowMilliseconds;
        public bool ShowMinMax;
    }

    public class MemoryCounterData : BaseCounterData
    {
        public bool PreciseValues;
        public bool Allocated = true;
        public bool MonoUsage;
        public bool TotalReserved = true;
    }

    public class DeviceInfoCounterData : BaseCounterData
    {
        public bool CpuModel = true;
        public bool GpuModel = true;
        public bool RamSize = true;
        public bool ScreenData = true;
    }
}
