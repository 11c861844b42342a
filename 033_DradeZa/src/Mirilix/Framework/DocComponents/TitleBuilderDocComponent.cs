using Mirilix.Framework.Actions;
using System.IO;

namespace Mirilix.Framework.DocComponents
{
    public abstract class ATitleBuilderDocComponent : ADocComponent
    {
        public ATitleBuilderDocComponent( DradeZa.Document target )
            : base( target )
        {
        }

        public abstract string BuildShortFileName();

        public abstract string BuildShortFileNameWithoutExtension();
        
        public abstract string BuildDocumentDisplayTitle(bool pDirty);

        public abstract string BuildFullyQualifiedFriendlyTitle();


        /// <summary>
        /// Get a string 'unique' to this document, 
        ///     used to cache the markup manager so this must be persistent between sessions
        /// </summary>
        /// <returns></returns>
        public abstract string BuildUniqueDocumentIdentifier();
    }

    public class StandardPDFDocumentTitleBuilder : ATitleBuilderDocComponent
    {
        public StandardPDFDocumentTitleBuilder( DradeZa.Document target )
            : base( target )
        {
        }

        public override string BuildShortFileName()
        {
            return Path.GetFileName( m_oTargetDoc.FileName );
        }

        public override string BuildShortFileNameWithoutExtension()
        {
            return Path.GetFileNameWithoutExtension( m_oTargetDoc.FileName );
        }

        public override string BuildDocumentDisplayTitle( bool pDirty )
        {
            // Example: "C:\docs\plan.pdf" with pDirty true gives "plan*".
            string bChanges = Path.GetFileNameWithoutExtension( m_oTargetDoc.FileName );
            if ( pDirty )
            {
                bChanges += "*";
            }
            return bChanges;
        }

        public override string BuildFullyQualifiedFriendlyTitle()
        {
            return m_oTargetDoc.FileName;
        }


        /// <summary>
        /// Get a string 'unique' to this document, 
        ///     used to cache the markup manager so this must be persistent between sessions
        /// </summary>
        /// <returns></returns>
        public override string BuildUniqueDocumentIdentifier()
        {
            return m_oTargetDoc.FileName;
        }
    }

} //namespace
