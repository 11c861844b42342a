/*
 * Decides whether a request to open a file key refers to this already open document. The default
 * version compares the key with the lower-cased local full file name first. If there is no match
 * and a DMS document is attached, it compares the key with the lower-cased URI that ADMS.GetURI
 * gives for the remote path.
 */
using System;
using DradeZa.DocumentManagementSystems;

namespace DradeZa.DocComponents
{
    public abstract class ADocOpenInterceptorDocComponent : ADocComponent
    {
        public abstract bool OfferOpenEventInterception(string pFilenameKey);
        public abstract bool OfferOpenEventInterception(string pFilenameKey, ADMSDocument pOpeningDMSDoc);

        public ADocOpenInterceptorDocComponent(Document pTarget) : base(pTarget)
        {            
        }
    }

    public class DefaultDocOpenInterceptor : ADocOpenInterceptorDocComponent
    {        
        public DefaultDocOpenInterceptor(Document pTargetDoc) : base(pTargetDoc)
        {            
        }

        public override bool OfferOpenEventInterception(string pFilenameKey)
        {
            // Only the document side is lower-cased, so pFilenameKey must already be lower-case to
            // match.
            if (m_oTargetDoc.FullFileName.ToLower() == pFilenameKey)
            {
                return true;
            }
            else
            {
                ADMSDocument lDMSDoc = m_oTargetDoc.DMSDocument;
                // Without a DMS document, only the local name can match.
                if (lDMSDoc != null)
                {
                    string lURI = ADMS.GetURI(lDMSDoc.RemoteFilePath);
                    // A null or empty URI never matches, even when the key is empty.
                    if (!String.IsNullOrEmpty(lURI) && lURI.ToLower() == pFilenameKey)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The opening DMS document is ignored, so the result equals the single-argument check.
        /// </summary>
        public override bool OfferOpenEventInterception(string pFilenameKey, ADMSDocument pOpeningDMSDoc)
        {
            return OfferOpenEventInterception(pFilenameKey);
        }
    }
}
