namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Represents Browser factory settings.
    /// </summary>
    public class BrowserFactorySettings
    {
        /// <summary>
        /// True if there is a use for additional gpu process.
        /// </summary>
        public bool UseGpu { get; private set; }

        /// <summary>
        /// True if there is a need to set command-line switches needed to work around GPU bugs.
        /// </summary>
        public bool EnableGpuOptimizations { get; private set; }

        /// <summary>
        /// True if there is a need to set command-line switches needed to enable native GPU memory buffers.
        /// </summary>
        public bool EnableNativeGpuMemoryBuffers { get; private set; }

        /// <summary>
        /// Initializes a settings instance.
        /// </summary>
        public BrowserFactorySettings(bool gpu = true, bool bugWorkArounds = true, bool nativeMemBuffers = false)
        {
            // Both GPU flags default to true; native GPU memory buffers are off unless asked for.
            UseGpu = gpu;
            EnableGpuOptimizations = bugWorkArounds;
            EnableNativeGpuMemoryBuffers = nativeMemBuffers;
        }
    }
}
