namespace Mirilix.COM.Interfaces
{
    /// <summary>
    /// The digital-signature field that IPSDoc.DoAddDigSig returns. Its callers only test it for
    /// null, so it adds nothing to IAnnotation.
    /// </summary>
    public interface IAnnDigSig : IAnnotation
    {
    }

    /// <summary>
    /// The file-attachment annotation that IPSDoc.DoAddFileAttach returns. Its callers only test
    /// it for null, so it adds nothing to IAnnotation.
    /// </summary>
    public interface IAnnFileAttachment : IAnnotation
    {
    }

    /// <summary>
    /// The link data that IPSDoc.DoAddHyperLink takes; the plug-ins' HyperLinkData implements it.
    /// </summary>
    public interface IHyperLinkData
    {
    }
}
