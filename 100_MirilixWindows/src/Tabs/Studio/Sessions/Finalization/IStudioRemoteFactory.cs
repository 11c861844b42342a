/*
 * Factory contract turning Studio response objects into remote types. It builds documents from
 * file properties, markups and markup resources keyed by document and markup IDs, sequences, and
 * 3D views; the Markup alias selects the response-object type.
 */
using DradeZa.Remote;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Sessions.Finalization
{
    using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
    public interface IStudioRemoteFactory
    {
        StudioRemoteDocument CreateDocument(FileProperty response);

        StudioRemoteMarkup CreateMarkup(int documentID, Markup response);

        StudioRemoteMarkupResource CreateMarkupResource(int documentID, int markupID, MarkupResource response);

        StudioRemoteSequences CreateSequence(Sequence response);

        StudioRemoteView CreateView(Annotation3DView response);
    }
}
