/*
 * Read-only GPU options fixed at construction. The defaults are GPU on, optimisations on and
 * native buffers off, and the bugWorkArounds argument sets EnableGpuOptimizations.
 */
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
            EnableGpuOptimizations = bugWorkArounds;
            EnableNativeGpuMemoryBuffers = nativeMemBuffers;
        }
    }
}
