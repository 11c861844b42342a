namespace Mirilix.Studio.Collaboration
{
    /// <summary>
    /// Results the Web API event handlers log and send.
    /// </summary>
    public enum STATUS_CODE
    {
        OK = 0,
        ERROR_UNKNOWN = 99998
    }
}
