namespace SelviDex
{
    /// <summary>
    /// A job's page orientation as JobOpts.Orient takes it: 0 for portrait, 3 for landscape.
    /// </summary>
    public enum DeviceOrientation
    {
        Portrait = 0,
        Landscape = 3
    }

    /// <summary>
    /// The printer resolutions SetPrinterPageSize takes, in dots per inch.
    /// </summary>
    public enum PrinterResolution
    {
        Res1200 = 1200
    }
}
