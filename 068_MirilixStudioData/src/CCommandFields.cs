namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Keys of a session's fields in the data of a realtime event, beside the ones the operations
    /// name in place.
    /// </summary>
    public static class CCommandFields
    {
        public const string CREATED = "CREATED";
    }
}
