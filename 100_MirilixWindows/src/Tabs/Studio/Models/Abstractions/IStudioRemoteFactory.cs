/*
 * Builds DradeZa remote documents, markups, markup resources, sequences and 3D views from studio
 * response objects. Markups also need their document ID, and markup resources need both their
 * document and markup IDs.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using DradeZa.Remote;
    using Mirilix.Studio.Data.ResponseObjects;

    public interface IStudioRemoteFactory
    {
        StudioRemoteDocument CreateDocument(FileProperty response);

        StudioRemoteMarkup CreateMarkup(int documentID, Markup response);

        StudioRemoteMarkupResource CreateMarkupResource(int documentID, int markupID, MarkupResource response);

        StudioRemoteSequences CreateSequence(Sequence response);

        StudioRemoteView CreateView(Annotation3DView response);
    }
}
