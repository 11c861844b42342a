namespace Mirilix.Revu.ViewModel.Core.Studio.Previewer
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for PDF Previewer
    /// </summary>
    /// <seealso cref="IDisposable" />
    public interface IPdfPreviewer : IDisposable
    {
        /// <summary>
        /// Enqueues the specified file name for preview generation in the background.
        /// The result is a byte array containing the preview image.
        /// if the filename already exists in the queue then a Task for that filename is returned and a duplicate is not added.
        /// </summary>
        /// <param name="pLocalFileName">Name of the local file.</param>
        /// <param name="pCancelToken">The cancellation token.</param>
        /// <returns>Task&lt;byte[]&gt; - A task that returns a byte array that represents a preview image</returns>
        Task<byte[]> Enqueue(string pLocalFileName, CancellationToken pCancelToken);
    }
}
