/*
 * Exposes only cancellation of a PDFContentCleanseBase: Abort forwards to CancelProcess and
 * ResetAbort to ResetCancel on the instance given to the internal constructor.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
	public class PDFContentCleanseWrapper
	{
		private PDFContentCleanseBase m_oPDFContentCleaseBase;
		internal PDFContentCleanseWrapper(PDFContentCleanseBase pPDFContentCleaseBase)
		{
			m_oPDFContentCleaseBase = pPDFContentCleaseBase;
		}

		public void Abort()
		{
			m_oPDFContentCleaseBase.CancelProcess();
		}

		public void ResetAbort()
		{
			m_oPDFContentCleaseBase.ResetCancel();
		}
	}
}
