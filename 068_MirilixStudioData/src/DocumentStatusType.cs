namespace Mirilix.Studio.Data
{
    /// <summary>
    /// States of a session document's cloud upload, stored in the document's status beside the
    /// core's DocumentStatus values.
    /// </summary>
    public enum DocumentStatusType
    {
        AddS3Starting = 8,
        AddS3Rolledback = 9,
        SyncRolledback = 10
    }
}
