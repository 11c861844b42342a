namespace DradeZa
{
    /// <summary>
    /// The information-protection details of a protected document. The document only keeps it (set when the
    /// file is opened protected, cleared on close); no member is read.
    /// </summary>
    public class MIProtectionDetails
    {
    }
}
