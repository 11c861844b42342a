/*
 * Decides whether an open request, keyed by file name, targets this PDF: first by its local full
 * file name, then by the URI of its DMS remote path.
 */
using System;
using Mirilix.Framework.DMS;
using DradeZa;
using Mirilix.Windows.PDF.DocComponents;

namespace Mirilix.Windows.DocComponents
{
	public class StandardPDFDocOpenInterceptor : DefaultDocOpenInterceptor
	{
		public StandardPDFDocOpenInterceptor(Document pTargetDoc)
			: base(pTargetDoc)
		{
		}

		public override bool OfferOpenEventInterception(string pFilenameKey)
		{
			if (TargetObject == null ||
				String.IsNullOrEmpty(TargetObject.FullFileName))
			{
				return false;
			}

			// Only the stored name is lowercased, so a key containing capitals never matches.
			if (TargetObject.FullFileName.ToLower() == pFilenameKey)
			{
				return true;
			}

			var projDoc = TargetObject.DMSDocument as ADMSDocument;
			if (projDoc != null)
			{
				string uri = DMSManager.GetURI(projDoc.RemoteFilePath);

				if (!string.IsNullOrEmpty(uri) && uri.ToLower() == pFilenameKey)
				{
					return true;
				}
			}

			return false;
		}
	}
}
