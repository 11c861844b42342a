/*
 * One queued thumbnail build: the page, the target size in pixels, the graphics factory to render
 * with, and a private cancellation source the build checks.
 */
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;

namespace Mirilix.Core.Application.Rendering.RenderServices.Thumbnails
{
    class ThumbnailBuildRequest
    {
        public Page Page { get; }
        public int Size { get; }
        public IPDFGraphicsFactory Factory { get; }

        /// <summary>
        /// Each request owns its own source, so cancelling one build leaves the other queued
        /// requests alone.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;
        public CancellationToken CancellationToken => _cancellationTokenSource.Token;

        public ThumbnailBuildRequest(Page page, int renderSize, IPDFGraphicsFactory factory)
        {
            Page = page;
            Size = renderSize;
            Factory = factory;

            _cancellationTokenSource = new CancellationTokenSource();
        }

        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }
    }
}
