// Stand-in for the Unity engine: SystemInfo read from this machine; there is no graphics device (nothing is drawn).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum NPOTSupport { None, Restricted, Full }

    public static class SystemInfo
    {
        static string Read(string path, string key = null)
        {
            try
            {
                if (!File.Exists(path)) return null;
                if (key == null) return File.ReadAllText(path).Trim();
                foreach (var l in File.ReadLines(path))
                    if (l.StartsWith(key)) return l.Substring(l.IndexOf(':') + 1).Trim();
            }
            catch (Exception) { }
            return null;
        }
        public static string deviceModel => Read("/sys/class/dmi/id/product_name") ?? RuntimeInformation.OSArchitecture.ToString();
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => Read("/proc/cpuinfo", "model name") ?? RuntimeInformation.ProcessArchitecture.ToString();
        /// <summary>
        /// TotalAvailableMemoryBytes can reflect a container or process memory limit, while Unity
        /// reports the machine's physical RAM.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static int graphicsDeviceID => 0;
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "";
        public static int graphicsDeviceVendorID => 0;
        public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
        public static int maxTextureSize => 16384;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
        public static int supportedRenderTargetCount => 1;
        public static bool supports3DTextures => false;
        public static bool supportsAccelerometer => false;
        public static bool supportsComputeShaders => false;
        public static bool supportsGyroscope => false;
        public static bool supportsImageEffects => false;
        public static bool supportsInstancing => false;
        public static bool supportsLocationService => false;
        public static bool supportsRenderTextures => false;
        public static bool supportsRenderToCubemap => false;
        public static bool supportsShadows => false;
        public static bool supportsSparseTextures => false;
        public static int supportsStencil => 0;
    }
}
