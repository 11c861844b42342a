namespace Mirilix.WelvoDor.ExternalCommands
{
    /// <summary>
    /// Results of an export run in the progress window: OK and Cancelled match the values the
    /// progress window and the export context set (1, and 2 when the window is closed early).
    /// </summary>
    public enum PluginResult
    {
        Error = -1,
        OK = 1,
        Cancelled = 2,
        END = 3
    }
}
