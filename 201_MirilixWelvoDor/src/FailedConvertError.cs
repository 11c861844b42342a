namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Why a sheet could not be plotted. The values are returned cast to AddToPubDocResultEnu, so
    /// they follow its failures (-1 to -13) and stay negative.
    /// </summary>
    public enum FailedConvertError
    {
        /// <summary>The user cancelled the progress window.</summary>
        ErrorAborting = -14,

        /// <summary>The placeholder for the host's print file could not be made, or the print
        /// settings could not be put back.</summary>
        ErrorSyncronization = -15,

        /// <summary>The host printed no file for the sheet.</summary>
        ErrorNoRevitOutput = -16
    }
}
