/*
 * Declares the hook that decides whether an open request names the target document, plus a default
 * that matches by local file name or server URI.
 */
using System;

using Mirilix.Framework.Actions;
using Mirilix.Framework.DMS;

namespace Mirilix.Framework.DocComponents
{
    public abstract class ADocOpenInterceptorDocComponent : ADocComponent
    {
        public ADocOpenInterceptorDocComponent( DradeZa.Document pTarget )
            : base( pTarget )
        {
        }

        public abstract bool OfferOpenEventInterception( string pFilenameKey );

        public abstract bool OfferOpenEventInterception( string pFilenameKey, ADMSDocument pOpeningDMSDoc );
    }

}

namespace Mirilix.Framework.DocComponents
{
	public class DefaultDocOpenInterceptor : ADocOpenInterceptorDocComponent
	{
		public DefaultDocOpenInterceptor( DradeZa.Document pTargetDoc )
			: base( pTargetDoc )
		{

		}

		/// <summary>
		/// Only the document side is lowercased, so the caller must pass a lowercase key; for
		/// example, the file C:\Docs\A.pdf matches only the key c:\docs\a.pdf. The server check is
		/// skipped when the document has no DMS document or the URI is empty.
		/// </summary>
		public override bool OfferOpenEventInterception( string pFilenameKey )
		{
			//Open another copy of this doc
			if ( m_oTargetDoc.FullFileName.ToLower() == pFilenameKey )
			{	
				return true;
			}

			//Open a server copy of this doc
			ADMSDocument dmsDoc = m_oTargetDoc.DMSDocument;
			if ( dmsDoc != null )
			{
				string fullServerPath = dmsDoc.DMS.DMSManager.GetURI( dmsDoc.RemoteFilePath );
				if ( !string.IsNullOrEmpty( fullServerPath ) && fullServerPath.ToLower() == pFilenameKey )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Ignores pOpeningDMSDoc and applies the same checks.
		/// </summary>
		public override bool OfferOpenEventInterception( string pFilenameKey, ADMSDocument pOpeningDMSDoc )
		{
			return this.OfferOpenEventInterception( pFilenameKey );
		}
	}
}
