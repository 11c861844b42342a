/*
 * Holds three browser GPU options fixed at construction: GPU on, optimizations on and native
 * memory buffers off unless arguments say otherwise.
 */
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.Web
{
	public class BrowserFactorySettings
	{
        public bool UseGpu { get; private set; }

        public bool EnableGpuOptimizations { get; private set; }

        public bool EnableNativeGpuMemoryBuffers { get; private set; }

        public BrowserFactorySettings(bool gpu = true, bool bugWorkArounds = true, bool nativeMemBuffers = false)
        {
            UseGpu = gpu;
            // The bugWorkArounds argument is what sets EnableGpuOptimizations.
            EnableGpuOptimizations = bugWorkArounds;
            EnableNativeGpuMemoryBuffers = nativeMemBuffers;
        }
    }
}
