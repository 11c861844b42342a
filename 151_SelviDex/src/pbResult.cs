namespace SelviDex
{
    /// <summary>Generic service pbResult</summary>
    public enum pbResult
    {
        /// <summary>pbSuccess</summary>
        pbSuccess = 0,
        
        /// <summary>pbNativeAppTypeUnknown</summary>
        pbNativeAppTypeUnknown = - 1,
        
        /// <summary>pbCreateNativeAppPluginFailed</summary>
        pbCreateNativeAppPluginFailed = - 2,
        
        /// <summary>pbCreateNativeAppFailed</summary>
        pbCreateNativeAppFailed = - 3
    }
}
