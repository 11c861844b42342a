/*
 * Lets public callers cancel a cleanse run by setting CancelAll on the wrapped internal cleanse
 * object, and ResetAbort clears that flag again.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
    public class PDFContentCleanseWrapper
    {
        PDFContentCleanseBase m_pPDFContentCleaseBase;

        internal PDFContentCleanseWrapper(PDFContentCleanseBase pPDFContentCleaseBase)
        {
            m_pPDFContentCleaseBase = pPDFContentCleaseBase;
        }

        #region Abort
        /// <summary>
        /// Abort the process
        /// </summary>
        public void Abort()
        {
            m_pPDFContentCleaseBase.CancelAll = true;
        }

        public void ResetAbort()
        {
            m_pPDFContentCleaseBase.CancelAll = false;
        }
        #endregion Abort
    }
}
