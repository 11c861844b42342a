/*
 * Holds six matrix numbers as one space-separated command string and moves them to and from XML,
 * GDI+ and PDF output. The constructors build that string, and each MatrixN property parses one
 * slot or writes it back rounded to two decimals. XmlWrite and XmlRead store the index as an
 * attribute and hand the numbers to the command; drawing goes to the command as well.
 */
using System.Xml;
using Mirilix.Utilities;
using System.Drawing;
using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery.Stamp {
    public class TSMatrix : TSObject {
        /// <summary>
        /// The six numbers are kept as text in the command's data slots 0 to 5.
        /// </summary>
        private TSCommand m_oTSCommand;

        public TSMatrix(int pIndex)
            : base(pIndex) {
            // "1 0 0 1 0 0" is the identity matrix, so the default changes nothing until a slot is
            // set.
            m_oTSCommand = new TSCommand("TSMatrix", "1 0 0 1 0 0", 0);
        }

        public TSMatrix(int pIndex, double a, double b, double c, double d, double e, double f)
            : base(pIndex) {
            // Each value is rounded to two decimals: a of 1.256 is stored as "1.26".
            m_oTSCommand = new TSCommand("TSMatrix", a.ToString("0.00", TSAnnotation.NFI) + " " + b.ToString("0.00", TSAnnotation.NFI) + " " + c.ToString("0.00", TSAnnotation.NFI) + " " + d.ToString("0.00", TSAnnotation.NFI) + " " + e.ToString("0.00", TSAnnotation.NFI) + " " + f.ToString("0.00", TSAnnotation.NFI), 0);
        }

        /// <summary>
        /// Reading parses the slot; writing rounds to two decimals, so setting 1.256 reads back as
        /// 1.26. TSAnnotation.Scale sets this slot and Matrix3.
        /// </summary>
        public double Matrix0 {
            get { return double.Parse(m_oTSCommand.Data[0], TSAnnotation.NFI); }
            set { m_oTSCommand.Data[0] = value.ToString("0.00", TSAnnotation.NFI); }
        }

        public double Matrix1 {
            get { return double.Parse(m_oTSCommand.Data[1], TSAnnotation.NFI); }
            set { m_oTSCommand.Data[1] = value.ToString("0.00", TSAnnotation.NFI); }
        }

        public double Matrix2 {
            get { return double.Parse(m_oTSCommand.Data[2], TSAnnotation.NFI); }
            set { m_oTSCommand.Data[2] = value.ToString("0.00", TSAnnotation.NFI); }
        }

        public double Matrix3 {
            get { return double.Parse(m_oTSCommand.Data[3], TSAnnotation.NFI); }
            set { m_oTSCommand.Data[3] = value.ToString("0.00", TSAnnotation.NFI); }
        }

        public double Matrix4 {
            get { return double.Parse(m_oTSCommand.Data[4], TSAnnotation.NFI); }
            set { m_oTSCommand.Data[4] = value.ToString("0.00", TSAnnotation.NFI); }
        }

        public double Matrix5 {
            get { return double.Parse(m_oTSCommand.Data[5], TSAnnotation.NFI); }
            set { m_oTSCommand.Data[5] = value.ToString("0.00", TSAnnotation.NFI); }
        }

        public override string Description {
            get { return ""; }
        }

        public override string TSType {
            get { return "TSMatrix"; }
        }

        /// <summary>
        /// Moving has no effect on the matrix; the increments are ignored.
        /// </summary>
        public override void IncX(int pInc) {
        }

        public override void IncY(int pInc) {
        }

        public override bool XmlWrite(XmlTextWriter pXml) {
            try {
                pXml.WriteStartElement("TSMatrix");
                // The Index attribute is how TSAnnotation.XmlRead sorts elements into fixed fields
                // or new objects.
                pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
                m_oTSCommand.XmlWrite(pXml);
                pXml.WriteEndElement();
                return true;
            }
            catch (System.Exception) {
                return false;
            }
        }

        public override bool XmlRead(XmlNode pNode) {
            try {
                // A missing Index attribute throws, which is caught and turns into a false return.
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
                m_oTSCommand.XmlRead(pNode.SelectSingleNode("TS_Command"));
                return true;
            }
            catch (System.Exception) {
                return false;
            }
        }

        public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState) {
            return m_oTSCommand.GDIWrite(pGraphics, pCommandState);
        }

        public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState) {
            return m_oTSCommand.PDFWriter(pApStream, pCommandState);
        }
    }
}
