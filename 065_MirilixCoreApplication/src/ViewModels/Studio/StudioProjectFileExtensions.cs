using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Copies of a project file's server copy into a stream (a download copy).
    /// </summary>
    public static class StudioProjectFileExtensions
    {
        /// <summary>
        /// How long one transfer may take: the project view's S3Timeout.
        /// </summary>
        private static readonly TimeSpan TransferTimeout = TimeSpan.FromHours(24);

        /// <summary>
        /// Writes the file's server copy into the stream and closes it. False when the download did not complete.
        /// </summary>
        public static Task<bool> CopyFileToStream(this IStudioProjectFile pFile, Stream pStream)
        {
            return CopyFileToStream(pFile, pStream, null, null, null, CancellationToken.None);
        }

        /// <summary>
        /// Writes the file's server copy into the stream and closes it, showing pMessage and pDetail in the progress
        /// dialog with the fraction transferred; the dialog's cancellation stops it unless pCancelToken is given.
        /// False when the download did not complete.
        /// </summary>
        public static async Task<bool> CopyFileToStream(this IStudioProjectFile pFile, Stream pStream, StudioProgressViewModel pProgressViewModel,
            string pMessage, string pDetail, CancellationToken pCancelToken)
        {
            CancellationToken cancelToken = pCancelToken.CanBeCanceled || pProgressViewModel == null
                ? pCancelToken
                : pProgressViewModel.CancellationTokenSource.Token;
            if (pProgressViewModel != null)
            {
                pProgressViewModel.SetMessages(string.IsNullOrEmpty(pDetail) ? new[] { pMessage } : new[] { pMessage, pDetail });
                pProgressViewModel.Progress = 0f;
            }

            using (pStream)
            {
                return await pFile.Download(pStream, cancelToken, TransferTimeout, (_, e) =>
                {
                    if (pProgressViewModel != null)
                    {
                        pProgressViewModel.Progress = (float)e.Percent();
                    }
                });
            }
        }
    }
}
