/*
 * A directory that is a document item, a collection and a sync item, exposing its subdirectories
 * and files both as bindable notify tasks and as awaitable Get methods.
 */
using Mirilix.Revu.ViewModel.Core.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IDirectoryViewModel : IDocumentItemViewModel, IDocumentCollectionViewModel, ISyncItemViewModel
    {
        INotifyTask<IEnumerable<IDirectoryViewModel>> Directories { get; }

        INotifyTask<IEnumerable<IFileViewModel>> Files { get; }

        Task<IEnumerable<IDirectoryViewModel>> GetDirectories();

        Task<IEnumerable<IFileViewModel>> GetFiles();
    }
}
