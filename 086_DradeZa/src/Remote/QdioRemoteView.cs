using System;
using System.IO;
using Demeanor;

namespace DradeZa.Remote
{
    /// <summary>
    /// Represents a Remote View
    /// </summary>
    public class QdioRemoteView : StudioRemoteView
    {
        /// <summary>
        /// The view folder is kept separately from the markup folders and must be set on its own.
        /// </summary>
        private static string _qdioSessionDirectory;

        /// <summary>
        /// Initializes a new instance of the <see cref="QdioRemoteView"/> entity.
        /// </summary>
        /// <param name="pPageIndex">Page index</param>
        /// <param name="pAnnotationXRef">Annotation X-ref</param>
        /// <param name="pViewID">View ID</param>
        /// <param name="pSessionID">Session ID</param>
        /// <param name="pDocumentID">Document ID</param>
        /// <param name="pSize">Size</param>
        public QdioRemoteView(int pPageIndex, int pAnnotationXRef, int pViewID, string pSessionID,
            int pDocumentID, int pSize)
            : base(pPageIndex, pAnnotationXRef, pViewID, pSessionID, pDocumentID, pSize)
        {
        }

        /// <summary>
        /// This must be set before GetLocalFileName, because a null folder makes Path.Combine
        /// throw.
        /// </summary>
        public static void SetDownloadDirectory(string dir)
        {
            _qdioSessionDirectory = dir;
        }


        /// <summary>
        /// Gets the local file name that this view corresponds to.
        /// </summary>
        /// <returns>A <see cref="string"/> containing the full filepath of this view</returns>
        public override string GetLocalFileName()
        {

            // The path is cached per instance after the first call, so later changes to the
            // preference or folder have no effect.
            if (string.IsNullOrEmpty(m_sLocalFilePath))
            {
                // The server comes from the global preference rather than from this view. No
                // markups subfolder is used, and the folder is not created here.
                var userDirectory = Path.Combine( _qdioSessionDirectory, APreferences.Keg.StudioURL.ToLower(), m_sSessionID);
                
                // The file name depends only on the view ID within the session folder.
                var fileName = String.Format(StringEncryptor.Decrypt("ᓤᒙᓦᒗᓋᓝᓟ"), m_iViewID);

                m_sLocalFilePath = Path.Combine(userDirectory, fileName);
            }

            return m_sLocalFilePath;
        }
    }
}
