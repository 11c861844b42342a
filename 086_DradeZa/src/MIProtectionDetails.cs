namespace DradeZa
{
    /// <summary>
    /// The information-protection details of a protected document. Written for the build: it stood nowhere,
    /// and the document only keeps it (set when the file is opened protected, cleared on close); no member is read.
    /// </summary>
    public class MIProtectionDetails
    {
    }
}
