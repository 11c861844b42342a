/*
 * Wraps one TSCommand named Matrix that stores six numbers as comma-separated text, exposed in
 * order as Matrix0 to Matrix5 through Data[0] to Data[5]. The setters and the six-argument
 * constructor format with six decimals through NFI, and the getters parse the text again on each
 * read. The values are saved inside a Matrix element and sent to the channel as a single command
 * with index 0. IncX and IncY leave the values as they are.
 */
using System;
using Mirilix.Brewery.V1;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// TSMatrix class - coordinate system transformation
    /// </summary>
    public class TSMatrix : TSObject
    {
        #region Private Members
        /// <summary>
        /// The only state besides the inherited index; every property and override works through
        /// it.
        /// </summary>
        TSCommand m_Matrix;
        #endregion

        #region Constructors
        //Constructors
        public TSMatrix(int pIndex)
            : base(pIndex)
        {
            // Default is six values: 1, 0, 0, 1, 0, 0.
            m_Matrix = new TSCommand("Matrix", "1.0,0.0,0.0,1.0,0.0,0.0", 0);
        }

        /// <summary>
        /// The arguments a to f fill Data[0] to Data[5] in order, so a matches Matrix0 and f
        /// matches Matrix5.
        /// </summary>
        public TSMatrix(int pIndex, double a, double b, double c, double d, double e, double f)
            : base(pIndex)
        {
            m_Matrix = new TSCommand("Matrix", a.ToString("0.000000", NFI) + "," +
                                           b.ToString("0.000000", NFI) + "," +
                                           c.ToString("0.000000", NFI) + "," +
                                           d.ToString("0.000000", NFI) + "," +
                                           e.ToString("0.000000", NFI) + "," +
                                           f.ToString("0.000000", NFI), 0);
        }
        #endregion

        #region Public Variables
        /// <summary>
        /// Each getter parses its slot anew, so text that is not a number throws on read. Each
        /// setter keeps six decimals, so 0.1234567 is stored as 0.123457.
        /// </summary>
        public double Matrix0
        {
            get
            {
                return Double.Parse(m_Matrix.Data[0], NFI);
            }
            set
            {
                m_Matrix.Data[0] = value.ToString("0.000000", NFI);
            }
        }
        public double Matrix1
        {
            get
            {
                return Double.Parse(m_Matrix.Data[1], NFI);
            }
            set
            {
                m_Matrix.Data[1] = value.ToString("0.000000", NFI);
            }
        }
        public double Matrix2
        {
            get
            {
                return Double.Parse(m_Matrix.Data[2], NFI);
            }
            set
            {
                m_Matrix.Data[2] = value.ToString("0.000000", NFI);
            }
        }
        public double Matrix3
        {
            get
            {
                return Double.Parse(m_Matrix.Data[3], NFI);
            }
            set
            {
                m_Matrix.Data[3] = value.ToString("0.000000", NFI);
            }
        }
        public double Matrix4
        {
            get
            {
                return Double.Parse(m_Matrix.Data[4], NFI);
            }
            set
            {
                m_Matrix.Data[4] = value.ToString("0.000000", NFI);
            }
        }
        public double Matrix5
        {
            get
            {
                return Double.Parse(m_Matrix.Data[5], NFI);
            }
            set
            {
                m_Matrix.Data[5] = value.ToString("0.000000", NFI);
            }
        }
        #endregion
        #region Override Functions
        public override string Description
        {
            get
            {
                return "";
            }
        }
        public override string TSType
        {
            get
            {
                return "Matrix";
            }
        }

        /// <summary>
        /// Does nothing, so moving a stamp never changes the matrix values.
        /// </summary>
        public override void IncX(int pInc)
        {
            //nothing
        }

        public override void IncY(int pInc)
        {
            //nothing
        }
        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement("Matrix");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));
                m_Matrix.XmlWrite(pXml);
                
                pXml.WriteEndElement();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads Index and then only the first Command child. A missing Index attribute, or any
        /// exception from the command read, returns false.
        /// </summary>
        public override bool XmlRead(XmlNode pNode)
        {
            try
            {
                m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
                m_Matrix.XmlRead(pNode.SelectSingleNode("Command"));
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Passes on the result of writing the one command.
        /// </summary>
        public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            return m_Matrix.TSChannelWrite(pChannel, pCommandState);
        }
        #endregion
    }
}
