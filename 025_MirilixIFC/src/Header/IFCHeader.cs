/*
 * Header section object that owns the three header records and writes them out as one section. The
 * constructor fills every slot with a fresh record, so WriteToStream has something to write even
 * when the factory never meets FILE_DESCRIPTION, FILE_NAME or FILE_SCHEMA. The factory replaces
 * each slot when it meets the matching record.
 */
using System.IO;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
namespace Mirilix.IFC.Header
{
    public class IFCHeader : IFCBasicObject
    {
        public const string IFC_HEADER = "HEADER";

        protected IFCFileDescription m_oFileDescription;
        protected IFCFileName m_oFileName;
        protected IFCFileSchema m_oFileSchema;
        #region Public Properties

        public IFCFileDescription FileDescription
        {
            get { return m_oFileDescription; }
            set { m_oFileDescription = value; }
        }

        public IFCFileName FileName
        {
            get { return m_oFileName; }
            set { m_oFileName = value; }
        }

        public IFCFileSchema FileSchema
        {
            get { return m_oFileSchema; }
            set { m_oFileSchema = value; }
        }

        #endregion

        #region Constructors and Destructors
        public IFCHeader():base(-1)
        {
            m_oFileDescription = new IFCFileDescription();
            m_oFileName = new IFCFileName();
            m_oFileSchema = new IFCFileSchema();
        }

        /// <summary>
        /// The order is fixed: the HEADER line, then description, name and schema, then IFC_ENDSEC;
        /// any slot set to null makes this throw.
        /// </summary>
        public override void WriteToStream(Stream stream)
        {
            WriteLine(IFC_HEADER, stream, ";");
            m_oFileDescription.WriteToStream(stream);
            m_oFileName.WriteToStream(stream);
            m_oFileSchema.WriteToStream(stream);
            WriteLine(IFC_ENDSEC, stream, ";");
        }
        
        #endregion
    }
}
